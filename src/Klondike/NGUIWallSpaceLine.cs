/*
 * Lays out cells by pixel width from the left edge, with optional extra gaps inserted before
 * chosen cell indexes. AddSpace(int[], float) registers a SpaceParam that adds its width before
 * each listed index. Reposition walks a cursor across the cells, applying those gaps and centring
 * each object on its own width.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

namespace Klondike
{
    public class NGUIWallSpaceLine : NGUIWallLine
    {

        #region property
       
        /// <summary>
        /// This private list hides the inherited cells. Add(CellPixel) and AddSpace(float) fill it
        /// and Reposition reads only it, so cells added through the base Add are not positioned
        /// here.
        /// </summary>
        private List<NGUIWall.CellPixel> cells = new List<NGUIWall.CellPixel>(); //!< 子アイテム一覧
        protected List<SpaceParam> spaceParams = new List<SpaceParam>();
        #endregion

        #region public method
        public void Add(NGUIWall.CellPixel cell)
        {
            cells.Add(cell);

            if (cell.go == null)
            {
                return;
            }

            cell.go.transform.parent = transform;
        }

        public void AddSpace(float width)
        {
            cells.Add(new NGUIWall.CellPixel(width, null));
        }

        #endregion

        #region private method

        /// <summary>
        /// セルのポジショニング
        /// </summary>
        public override void Reposition()
        {
            // Example: Size.x 300, widths 50 and 100, and 20 extra before index 1. The cursor
            // starts at -150, the first cell centres at -125, and the cursor moves to -100. The
            // extra gap brings it to -80, and the second cell centres at -30.
            float executionTargetWidth = -(Size.x / 2);
            float x;
            foreach (var t in cells.Indexed())
            {
                // Every SpaceParam that lists the index adds its width, so overlapping params
                // stack.
                foreach (SpaceParam param in spaceParams)
                {
                    if (param.CheckNeedSpace(t.i))
                    {
                        executionTargetWidth += param.width;
                    }
                }

                var cell = t.val;
                x = executionTargetWidth + cell.width/2;

                executionTargetWidth += cell.width;

                if (cell.go == null)
                {
                    continue;
                }
                cell.go.transform.localPosition = Vector3.zero.SetX(x);
            }
        }

        public void AddSpace(int[] spaces,float width)
        {
            SpaceParam param = new SpaceParam();
            param.spaces = spaces;
            param.width = width;
            spaceParams.Add(param);
        }

        public class SpaceParam
        {
            public int[] spaces;
            public float width;

            public bool CheckNeedSpace(int index)
            {
                // A single param adds its width only once per index, even if that index appears
                // twice in spaces.
                foreach (int i in spaces)
                {
                    if (i == index)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion
    }
}

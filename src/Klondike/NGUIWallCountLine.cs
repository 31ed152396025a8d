/*
 * Places a line's cells in a width split into CellCount equal units. Each cell spans size units
 * and is centred left to right from the left edge. Empty cells advance the cursor but move
 * nothing. Initialize must set CellCount before Reposition; AddSpace appends gap cells.
 */
using UnityEngine;
using UnityUtility;

namespace Klondike
{
    public class NGUIWallCountLine : NGUIWallLine
    {

        #region property
        /// <summary>
        /// 行に配置するセルの数（子アイテム数）
        /// </summary>
        public int CellCount { get; private set; }

        public int spacePerItem;
        #endregion

        #region public method
        public void Initialize(int cellCount)
        {
            CellCount = cellCount;
        }
        public void AddSpace(int size)
        {
            cells.Add(new NGUIWall.Cell(size, null));
        }
        #endregion

        #region private method
        /// <summary>
        /// セルのポジショニング
        /// </summary>
        public override void Reposition()
        {
            // Example: Size.x 320 and CellCount 16 give a 20-unit cell width. A 1-unit gap centres
            // at -150, and the cursor moves to 20. The next 4-unit cell has a half-width of 40,
            // centres at 20 + 40 - 160 = -100, and the cursor moves to 100.
            float cellWidth = (Size.x / CellCount);
            float executionTargetWidth = 0;
            float left = -(Size.x / 2); // 左端の位置

            foreach (var t in cells.Indexed())
            {
                var cell = t.val;
                float width = cellWidth * cell.size / 2;
                // spacePerItem/2 is integer division, so odd values round down (5 gives 2).
                float x = executionTargetWidth + width + left - (spacePerItem/2);
                //アイテム間の距離
                executionTargetWidth += width * 2 + (spacePerItem/2);

                if (cell.Obj == null)
                {
                    continue;
                }
                cell.Obj.transform.localPosition = Vector3.zero.SetX(x);
                // The fit width is 1.5 times the half-width, which is 0.75 of the cell's full
                // span. The line's full height is passed along with it.
                float fitWidth = width * 1.5f;
                if (cell is NGUIWall.WidgetCell)
                {
                    var wCell = (NGUIWall.WidgetCell)cell;
                    wCell.Fit(fitWidth, Size.y);
                }
            }
        }
        #endregion
    }
}

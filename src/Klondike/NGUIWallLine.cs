/*
 * Base component for a wall line. It holds the line's Size box, its list of cells, and a random
 * translucent gizmo colour that draws its bounds in the editor. Add reparents a cell's object
 * under the line. Subclasses implement Reposition, which SetWidth calls after changing Size.x.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Klondike
{
    public abstract class NGUIWallLine : MonoBehaviour
    {
        public Vector3 Size { get; set; }
        public Color gizmoColor = Color.white;

        public List<NGUIWall.Cell> cells = new List<NGUIWall.Cell>(); //!< 子アイテム一覧

        #region MonoBehaviour event

        void OnEnable()
        {
            // A new random colour with alpha 0.3 is picked every time the line is enabled, so
            // neighbouring lines are easy to tell apart.
            gizmoColor = new Color(
                Random.Range(0.0f, 1.0f),
                Random.Range(0.0f, 1.0f),
                Random.Range(0.0f, 1.0f),
                0.3f
            );
        }
        #endregion

        #region child node control helper

        /// <summary>
        /// Lineの幅を変える
        /// </summary>
        public void SetWidth(float width)
        {
            Size = Size.SetX(width);
            Reposition();
        }
        #endregion

        #region public method
        /// <summary>
        /// アイテムの追加
        /// </summary>
        public void Add(NGUIWall.Cell cell)
        {
            cells.Add(cell);
            // Gap cells stay in the list so they still take up their share of the width.
            if (cell.Obj == null)
            {
                return;
            }

            cell.Obj.transform.parent = transform;
        }

        /// <summary>
        /// ①子オブジェクトの位置を計算する
        /// </summary>
        public abstract void Reposition();

        #endregion

        #region private methoda
        /// <summary>
        /// デバッグ表示
        /// </summary>
        void OnDrawGizmos()
        {
            Gizmos.color = gizmoColor;
            // Using the line's matrix draws the cube in local space, centred on the pivot with the
            // line's Size.
            Gizmos.matrix = this.transform.localToWorldMatrix;
            Gizmos.DrawCube(Vector3.zero, Size);
        }

        #endregion
    }
}

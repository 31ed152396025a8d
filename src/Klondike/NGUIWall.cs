/*
 * Stacks horizontal lines of objects from top to bottom inside an area of Size. Initialize must
 * run first to create the line list and set the area. Each Add*Line call makes a child line object
 * with the full width and the requested height, and places its centre just below the total height
 * of earlier lines. Count lines split their width into equal units that cells claim by size; space
 * lines use fixed pixel widths. UpdatePosition then asks every line to position its cells, while
 * the line positions themselves stay fixed from creation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

namespace Klondike
{
    public class NGUIWall : MonoBehaviour
    {

        public class Cell
        {
            /// <summary>
            /// This is the number of the line's width units the cell spans. A cell with a null Obj
            /// is an empty gap.
            /// </summary>
            public int size; //!< 横幅に対する割合
            public GameObject Obj; //!< NGUI Object

            public Cell(int size, GameObject obj)
            {
                this.size = size;
                this.Obj = obj;
            }
        }

        public class CellPixel
        {
            /// <summary>
            /// A CellPixel with a null go only advances the layout by width.
            /// </summary>
            public float width;//!< ピクセルで指定
            public GameObject go; //!< NGUI Object

            public CellPixel(float width, GameObject go)
            {
                this.width = width;
                this.go = go;
            }
        }

        public class WidgetCell : Cell
        {
            [System.Flags]
            public enum FitType : int
            {
                NONE = 0,
                WIDTH = 1 << 0,
                HEIGHT = 1 << 1,
                /// <summary>
                /// This combines both flag bits, so its value is 3.
                /// </summary>
                WIDTH_AND_HEIGHT = 1 << 0 | 1 << 1,
            }
            public FitType fitType;

            public WidgetCell(int size, RectTransform widget) : base(size, widget.gameObject)
            {
                this.fitType = FitType.NONE;
            }

            public void Fit(float width, float height)
            {
            }
        }


        /// <summary>
        /// Creation order matters, because each new line is placed below the summed heights of the
        /// lines already in this list.
        /// </summary>
        private List<NGUIWallLine> _lines;

        public NGUIWall()
        {
        }
        #region property
        private Vector3 Size { get; set; }
        #endregion

        #region public method
        public void Initialize(Vector3 size)
        {
            _lines = new List<NGUIWallLine>();
            Size = size;
        }
        #endregion

        #region private method
        /// <summary>
        /// 上からｙ下がりの場所を返す
        /// </summary>
        private Vector3 FromTop(float y)
        {
            // Starts at the top edge (Size.y/2) with x fixed at 10, then offsets y by -y through
            // AddY.
            return new Vector3(10, Size.y / 2, 0).AddY(-y);
        }

        /// <summary>
        /// 行を作り、トランスフォームを設定
        /// スライドはまだ設定しない
        /// </summary>
        private T CreateLine<T>(float height) where T : NGUIWallLine
        {
            GameObject go = new GameObject("line");
            // The name "line" is replaced by the concrete line type's name.
            go.name = typeof(T).Name;
            go.transform.SetParent(transform);
            go.transform.Reset();

            var line = go.AddComponent<T>();
            line.Size = new Vector3(Size.x, height, 1);
            // The position is computed before the line joins _lines, so only earlier lines count.
            // Example: with lines of 40 and 60 already added, a new 20-high line is centred 100 +
            // 10 = 110 below the top.
            line.transform.localPosition = CalcBottomPosition(height);
            _lines.Add(line);
            return line;
        }
        /// <summary>
        /// 半分改行するための空行
        /// </summary>
        public NGUIWallSpaceLine AddSpaceLine(float height)
        {
            NGUIWallSpaceLine line = CreateLine<NGUIWallSpaceLine>(height);
            line.Size = new Vector3(Size.x, height, 1);

            return line;
        }

        #region add count line
        /// <summary>
        /// 等間隔に配置する行を作る
        /// </summary>
        public NGUIWallCountLine AddCountLine(float height, int count)
        {
            NGUIWallCountLine line = CreateLine<NGUIWallCountLine>(height);
            // count is the number of equal width units the line is divided into.
            line.Initialize(count);
            return line;
        }
        /// <summary>
        /// 余白行を作る
        /// </summary>
        /// <param name="height"></param>
        public void AddEmptyLine(float height)
        {
            // A line with zero units and no cells; it only takes up height.
            AddCountLine(height, 0);
        }

        /// <summary>
        /// 1列で行ける
        /// </summary>
        public NGUIWallCountLine AddCountLine(RectTransform widget)
        {
            // The line takes the widget's own rect height, and the widget fills its single unit.
            var line = AddCountLine(widget.rect.height, 1);
            line.Add(new WidgetCell(1, widget));
            return line;
        }
        public NGUIWallCountLine AddCountLine(
            float height,
            WidgetCell.FitType fitType,
            params RectTransform[] widgets
        )
        {
            // Each entry takes one unit. Null entries become one-unit gaps, so positions still
            // line up across rows.
            var line = AddCountLine(height, widgets.Length);
            foreach (var w in widgets)
            {
                if (w == null)
                {
                    // スペースを開ける
                    line.AddSpace(1);
                }
                else
                {
                    var cell = new WidgetCell(1, w);
                    cell.fitType = fitType;
                    line.Add(cell);
                }
            }
            return line;
        }

        public NGUIWallLine AddCountLineAuto(float height, params RectTransform[] widgets)
        {
            // Each widget spans 4 units, with 1-unit gaps before, between and after. For 3 widgets
            // the count is 3*4 + 4 = 16, laid out as 1,4,1,4,1,4,1.
            int spaceAvew = 4;
            int endSpace = 1;

            int needSpace = widgets.Length + 1;

            var line = AddCountLine(height, widgets.Length * spaceAvew + needSpace);
            line.AddSpace(endSpace);
            foreach (var w in widgets)
            {
                if (w == null)
                {
                    // スペースを開ける
                    line.AddSpace(spaceAvew);
                }
                else
                {
                    var cell = new WidgetCell(spaceAvew, w);
                    cell.fitType = WidgetCell.FitType.WIDTH;
                    line.Add(cell);
                }
                line.AddSpace(endSpace);
            }
            return line;
        }
        #endregion

        /// <summary>
        /// 余白を考慮して、行の中心位置を計算する
        /// </summary>
        private Vector3 CalcBottomPosition(float height)
        {
            // Despite the name, this returns the line's centre: the filled height plus half of its
            // own height.
            float filledHeight = CalcFilledHeight();
            filledHeight += height / 2;
            return FromTop(filledHeight);
        }
        /// <summary>
        /// 作られたLineの高さを合算して返す
        /// </summary>
        private float CalcFilledHeight()
        {
            float y = 0;
            foreach (var line in _lines)
            {
                y += line.Size.y;
            }
            return y;
        }
        /// <summary>
        /// あまった高さ
        /// </summary>
        public float CalcEmptyHeight()
        {
            // The result is negative when the lines exceed Size.y.
            return Size.y - CalcFilledHeight();
        }

        /// <summary>
        /// 行をポジショニングする
        /// </summary>
        public void UpdatePosition()
        {
            foreach (var line in _lines)
            {
                line.Reposition();
            }
        }
        #endregion
    }
}

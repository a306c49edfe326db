// 替身：CP.ProChart 的图表组件（BarChart、PieChart）与数据（ChartData1D、ChartData2D、LabelPosition），只含 src/ 调用的成员。
// 不画图：图表保存交给它的数据和设置，并按自身 RectTransform 的大小算出 X 轴标签位置。
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CP.ProChart
{
    /// <summary>一维数据：按下标读写的数列，写到哪里就长到哪里，未写的格为 0。</summary>
    public class ChartData1D
    {
        private readonly List<float> cells = new List<float>();
        public int Length => cells.Count;
        public float this[int i]
        {
            get { if (i < 0) throw new IndexOutOfRangeException(); return i < cells.Count ? cells[i] : 0f; }
            set { if (i < 0) throw new IndexOutOfRangeException(); while (cells.Count <= i) cells.Add(0f); cells[i] = value; }
        }
    }

    /// <summary>二维数据 [行, 列]：行是数据组，列是 X 轴上的类目；写到哪里就长到哪里，未写的格为 0。</summary>
    public class ChartData2D
    {
        private readonly List<List<float>> rows = new List<List<float>>();
        private int columns;
        public int Rows => rows.Count;
        public int Columns => columns;
        public float this[int row, int column]
        {
            get
            {
                if (row < 0 || column < 0) throw new IndexOutOfRangeException();
                return row < rows.Count && column < columns ? rows[row][column] : 0f;
            }
            set
            {
                if (row < 0 || column < 0) throw new IndexOutOfRangeException();
                while (rows.Count <= row) rows.Add(new List<float>());
                if (column >= columns) columns = column + 1;
                foreach (var r in rows) while (r.Count < columns) r.Add(0f);
                rows[row][column] = value;
            }
        }
    }

    /// <summary>标签的位置（图表 RectTransform 内的坐标）和它标的值。</summary>
    public struct LabelPosition
    {
        public Vector2 position;
        public float value;
        public LabelPosition(Vector2 position, float value) { this.position = position; this.value = value; }
    }

    public abstract class ChartGraphic : MaskableGraphic { }

    public class BarChart : ChartGraphic
    {
        private ChartData2D values;
        private float spacing = 0.5f, thickness = 0.5f;

        /// <summary>类目之间留空的比例（0..1）。</summary>
        public float Spacing { get => spacing; set => spacing = Mathf.Clamp01(value); }
        /// <summary>每根柱子占其位置的比例（0..1）。</summary>
        public float Thickness { get => thickness; set => thickness = Mathf.Clamp01(value); }
        /// <summary>最后一次交给 SetValues 的数据。</summary>
        public ChartData2D Values => values;

        public void SetValues(ref ChartData2D data) { values = data; SetAllDirty(); }

        /// <summary>每个类目（列）一个 X 轴标签：沿图表底边均分，标签在各列中央，value 为列号；没有数据时为 null。</summary>
        public LabelPosition[] GetAxisXPositions()
        {
            if (values == null || values.Columns == 0) return null;
            var r = rectTransform.rect;
            int n = values.Columns;
            var result = new LabelPosition[n];
            for (int c = 0; c < n; c++)
                result[c] = new LabelPosition(new Vector2(r.xMin + r.width * (c + 0.5f) / n, r.yMin), c);
            return result;
        }
    }

    public class PieChart : ChartGraphic
    {
        private ChartData1D values;
        /// <summary>最后一次交给 SetValues 的数据（各扇区的值）。</summary>
        public ChartData1D Values => values;
        /// <summary>扇区是否响应指针。</summary>
        public bool Interactable { get; set; } = true;
        public void SetValues(ref ChartData1D data) { values = data; SetAllDirty(); }
    }
}

using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CloudMaster.Customs
{
    /// <summary>
    /// ListView that keeps its live cells in CellList by row index and raises ItemLongClick.
    /// </summary>
    public class CustomListview : ListView
    {
        public List<Cell> CellList = new List<Cell>();

        /// <summary>
        /// Raised by the platform's renderer with the native list position (the header row is 0).
        /// </summary>
        public event EventHandler<int> ItemLongClick;

        public void OnItemLongClick(int position)
        {
            ItemLongClick?.Invoke(this, position);
        }

        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);
            // Rows are made as they come into view: a row made ahead of the ones before it keeps its place.
            while (CellList.Count < index)
                CellList.Add(null);
            // A slot filled with padding takes the cell. Otherwise the cell is inserted and later
            // ones shift. E.g. index 3 with Count 1 pads to 3 slots, then inserts, giving 4.
            if (index < CellList.Count && CellList[index] == null)
                CellList[index] = content;
            else
                CellList.Insert(index, content);
        }

        protected override void UnhookContent(Cell content)
        {
            base.UnhookContent(content);
            // Removes only the first match. Null padding stays.
            CellList.Remove(content);
        }
    }
}

// Stand-in for Xamarin.Forms' ListView, cells and DataTemplate: a cell per item made from the
// template, kept in step with an observable ItemsSource; row taps, selection and pull-to-refresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public class DataTemplate
    {
        readonly Func<object> factory;

        public DataTemplate(Func<object> loadTemplate) { factory = loadTemplate; }

        public object CreateContent() => factory();
    }

    public abstract class Cell : Element
    {
    }

    public class ViewCell : Cell
    {
        View view;

        public View View { get => view; set => view = Adopt(value); }

        public override IEnumerable<Element> LogicalChildren => view == null ? base.LogicalChildren : new Element[] { view };
    }

    public class TextCell : Cell
    {
        public string Text { get; set; }
    }

    public class ListView : View
    {
        IEnumerable itemsSource;
        readonly List<Cell> cells = new List<Cell>();
        readonly List<object> items = new List<object>();

        public DataTemplate ItemTemplate { get; set; }
        public bool HasUnevenRows { get; set; }
        public Color SeparatorColor { get; set; } = Color.Default;
        public bool IsPullToRefreshEnabled { get; set; }
        public bool IsRefreshing { get; set; }
        object selectedItem;
        public IReadOnlyList<Cell> TemplatedItems => cells;

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler Refreshing;

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (selectedItem == value)
                    return;
                selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged old)
                    old.CollectionChanged -= OnCollectionChanged;
                itemsSource = value;
                if (value is INotifyCollectionChanged changing)
                    changing.CollectionChanged += OnCollectionChanged;
                OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public override IEnumerable<Element> LogicalChildren => cells;

        protected virtual void SetupContent(Cell content, int index) { }
        protected virtual void UnhookContent(Cell content) { }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                    Insert(e.NewStartingIndex + i, e.NewItems[i]);
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                    RemoveAt(e.OldStartingIndex);
                return;
            }
            // Replace, Move and Reset all rebuild every cell here, whereas Xamarin.Forms updates
            // only the rows a Replace or Move touches.
            while (cells.Count > 0)
                RemoveAt(cells.Count - 1);
            foreach (object item in itemsSource ?? new object[0])
                Insert(cells.Count, item);
        }

        void Insert(int index, object item)
        {
            var cell = ItemTemplate != null ? (Cell)ItemTemplate.CreateContent() : new TextCell { Text = item?.ToString() };
            cell.Parent = this;
            cell.BindingContext = item;
            cells.Insert(index, cell);
            items.Insert(index, item);
            SetupContent(cell, index);
        }

        void RemoveAt(int index)
        {
            Cell cell = cells[index];
            cells.RemoveAt(index);
            items.RemoveAt(index);
            UnhookContent(cell);
        }

        public void NotifyRowTapped(int index)
        {
            object item = items[index];
            SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
        }

        public void SendRefreshing()
        {
            if (!IsPullToRefreshEnabled)
                return;
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each ViewCell gets a fixed 48-unit row whatever HasUnevenRows or the cell's size, and
        /// TextCells get no layout, whereas Xamarin.Forms sizes rows from RowHeight or the cells.
        /// </summary>
        internal override void LayoutChildren(double width, double height)
        {
            for (int i = 0; i < cells.Count; i++)
                (cells[i] as ViewCell)?.View?.Layout(new Rectangle(0, i * 48, width, 48));
        }
    }
}

/*
 * Adds a combo cell whose entries are IZESComboBoxCellItem objects; each item supplies its own
 * display value, stored value and child items. When the selected item changes, the child item list
 * is pushed as the data source of another cell of this type in the same row, picked by
 * ChildColumn, so cells can form a chain of dependent lists. EndCellEdit walks that chain and
 * notifies each child that implements IZESChildControl. Formatting and parsing use the selected
 * item's FormattedValue and DataValue whenever an item is selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner
{
    public class DALTALIXDataGridViewComboBoxItemCell : DALTALIXDataGridViewComboBoxCell, IZESParentControl
    {
        /// <summary>
        /// Must be true for this cell to push children or take part in EndCellEdit; it is false
        /// until set, or until the cell is cloned for a new row.
        /// </summary>
        public bool CanUpdateChild { get; set; }
        public int ChildColumn { get; set; }
        public bool HasDataSource { get; set; }

        /// <summary>
        /// Setting null or the item already selected does nothing, so ClearItem is the way to
        /// clear; any other item is selected and then passed on to the child cell.
        /// </summary>
        public virtual IZESComboBoxCellItem Item
        {
            get { return SelectedItem as IZESComboBoxCellItem; }
            set
            {
                if (value != null && value != SelectedItem)
                {
                    SelectedItem = value;
                    UpdateChildData();
                }
            }
        }

        public virtual void ClearItem()
        {
            SelectedItem = null;
            UpdateChildData();
        }

        /// <summary>
        /// Returns null when ChildColumn is -1 (the Initialize default) or past the row's last
        /// cell, when the cell is not yet in a row, and when the target cell is not of this type.
        /// </summary>
        public DALTALIXDataGridViewComboBoxItemCell ChildCell
        {
            get
            {
                if (ChildColumn < 0 || OwningRow == null || ChildColumn >= OwningRow.Cells.Count)
                    return null;
                else
                    return OwningRow.Cells[ChildColumn] as DALTALIXDataGridViewComboBoxItemCell;
            }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (Item != null)
                return Item.FormattedValue;
            else
                return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        /// <summary>
        /// When HasDataSource is set, the item's own DataSource is assigned before the base method
        /// binds the combo, so the edit opens on that list.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle)
        {
            if (HasDataSource && Item != null && DataSource != Item.DataSource)
                DataSource = Item.DataSource;

            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            if (Item != null)
                return Item.DataValue;
            else
                return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        /// <summary>
        /// For a new row, the data source (when owned by the item), the selection and the flags are
        /// reset, so the template's choice does not carry over; ChildColumn is copied in every
        /// case.
        /// </summary>
        protected override DALTALIXDataGridViewComboBoxCell CloneInternal(bool newRow)
        {
            DALTALIXDataGridViewComboBoxItemCell cell = base.CloneInternal(newRow) as DALTALIXDataGridViewComboBoxItemCell;
            if (newRow)
            {
                if (HasDataSource)
                    cell.DataSource = null;

                // Item ignores null, so the selection is actually cleared through the two internal
                // fields below.
                cell.Item = null;
                cell.SelectedItemInternal = null;
                cell.SelectedIndexInternal = -1;
                cell.RaiseDALTALIXCellEvents = true;
                cell.CanUpdateChild = true;       
            }
            cell.ChildColumn = ChildColumn;
            return cell;
        }

        protected override void Initialize()
        {
            base.Initialize();
            ChildColumn = -1;
        }

        /// <summary>
        /// Runs only for a real selection while notifications are enabled, so the child list
        /// follows the user's choice.
        /// </summary>
        protected override void OnComboBoxSelectedItemChanged()
        {
            base.OnComboBoxSelectedItemChanged();
            UpdateChildData();
        }

        protected override void OnDrawItemText(ComboBox comboBox, DALTALIXDrawItemEventArgs ze)
        {
            // Every entry is assumed to be an IZESComboBoxCellItem; other entries would make item
            // null here.
            IZESComboBoxCellItem item = comboBox.Items[ze.Index] as IZESComboBoxCellItem;
            ze.Graphics.DrawString(item.FormattedValue.ToString(), ze.Font, ze.ForeColorBrush, ze.Bounds, StringFormat.GenericDefault);
        }

        /// <summary>
        /// Same as the base version, but without the combo the index is looked up in an
        /// IZESComboBoxCellItemCollection; a null value or any other data source gives -1.
        /// </summary>
        protected override void SetItem(object value)
        {
            if (ComboBox != null)
            {
                SelectedItemInternal = ComboBox.SelectedItem = value;
                SelectedIndexInternal = ComboBox.SelectedIndex;
            }
            else
            {
                int index = -1;
                SelectedItemInternal = value;

                IZESComboBoxCellItemCollection items = DataSource as IZESComboBoxCellItemCollection;

                if (items != null && value != null)
                    index = items.IndexOf((IZESComboBoxCellItem)value);

                SelectedIndexInternal = index;
            }
        }

        protected override void SetText(string value)
        {
            if (ComboBox != null)
            {
                ComboBox.Text = value;
                TextInternal = value;
                SelectedItemInternal = ComboBox.SelectedItem;
                SelectedIndexInternal = ComboBox.SelectedIndex;
            }
            else
            {
                TextInternal = string.Empty;
                SelectedItemInternal = null;
                SelectedIndexInternal = -1;

                if (value != null)
                {
                    TextInternal = value;

                    IZESComboBoxCellItemCollection list = DataSource as IZESComboBoxCellItemCollection;
                    if (list != null)
                    {
                        // Whether an entry matches is decided by the item's Equals when it is
                        // given the text string, not by comparing display strings.
                        int index = list.FindIndex(item => ((IZESComboBoxCellItem)item).Equals(value));
                        if (index > -1)
                        {
                            SelectedIndexInternal = index;
                            SelectedItemInternal = ((IList)list)[index];
                        }
                    }
                }
            }

            TextInternal = (value != null ? value : string.Empty);
        }

        public TItem GetItem<TItem>() where TItem : class, IZESComboBoxCellItem
        {
            return Item as TItem;
        }

        protected virtual bool UpdateItemData(IList<IZESComboBoxCellItem> children)
        {
            // A null or empty child list clears the old data source and returns false.
            if (children == null || children.Count == 0)
            {
                DataSource = null;
                return false;
            }

            // The child's list becomes the parent item's children, and the child's own cached
            // selection is left as it was.
            DataSource = children;

            return true;
        }

        /// <summary>
        /// Returns the child's result, true when children were loaded; it returns false without
        /// touching the child when updates are off, nothing is selected or there is no child cell.
        /// </summary>
        protected virtual bool UpdateChildData()
        {
            DALTALIXDataGridViewComboBoxItemCell childCell = null;
            if (CanUpdateChild && Item != null)
            {
                if ((childCell = ChildCell) != null)
                {
                    return childCell.UpdateItemData(Item.Children);
                }
            }
            return false;
        }

        /// <summary>
        /// Works on the cell argument, not on this instance, and walks the chain from it: each
        /// child that implements IZESChildControl gets ParentUpdate with the original column and
        /// cell plus its own position. The walk stops at a cell that cannot update its child or has
        /// none.
        /// </summary>
        public void EndCellEdit(int rowIndex, DataGridViewRow row, int col, DataGridViewCell cell)
        {
            DALTALIXDataGridViewComboBoxItemCell thisCell = (DALTALIXDataGridViewComboBoxItemCell)cell;

            while (thisCell != null && thisCell.CanUpdateChild && thisCell.ChildCell != null)
            {
                IZESChildControl childControl = thisCell.ChildCell as IZESChildControl;
                if (childControl != null)
                    childControl.ParentUpdate(rowIndex, row, col, cell, thisCell.ChildCell.ColumnIndex, thisCell.ChildCell);

                // The next link is read from the row by column index; it is the ChildCell just
                // checked, so the cast matches.
                thisCell = (DALTALIXDataGridViewComboBoxItemCell)row.Cells[thisCell.ChildCell.ColumnIndex];
            }
        }
    }
}

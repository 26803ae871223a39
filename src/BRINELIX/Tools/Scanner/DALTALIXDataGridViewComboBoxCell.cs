/*
 * Extends the grid's combo box cell so that it keeps its own cached selection, text and drop-down
 * settings and copies them to and from the shared editing combo box. When the grid begins an edit,
 * InitializeEditingControl rebinds the editing control to this cell's list, restores the cached
 * selection and subscribes to combo and grid events. DetachEditingControl removes those
 * subscriptions when the edit ends. While the combo is attached, the property getters read it and
 * refresh the caches; while it is detached, the caches alone answer. Virtual hooks let subclasses
 * react to selection, text, dirty-state and validation changes, and let them change how items are
 * drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BRINELIX.Tools.Scanner.Win32;

namespace BRINELIX.Tools.Scanner
{
    /// <summary>
    /// The Selected*Internal and TextInternal caches hold the cell's state between edits, because
    /// the editing combo box is shared and is attached only while this cell is being edited.
    /// </summary>
    public class DALTALIXDataGridViewComboBoxCell : DataGridViewComboBoxCell
    {
        /// <summary>
        /// Draw arguments that also carry solid brushes made from the chosen colours, so the
        /// drawing steps can share them; the owner must dispose the instance to release both
        /// brushes.
        /// </summary>
        protected class DALTALIXDrawItemEventArgs : DrawItemEventArgs, IDisposable
        {
            public DALTALIXDrawItemEventArgs(Graphics graphics, Font font, Rectangle rect,
                int index, DrawItemState state, Color clrForeColor, Color clrBackColor)
                : base(graphics, font, rect, index, state, clrForeColor, clrBackColor)
            {
                // Both brushes are created here and released in Dispose, so every instance made by
                // OnGetDrawItemEventArgs is wrapped in a using block.
                BackColorBrush = new SolidBrush(clrBackColor);
                ForeColorBrush = new SolidBrush(clrForeColor);
            }

            public Brush BackColorBrush { get; private set; }
            public Brush ForeColorBrush { get; private set; }

            public void Dispose()
            {
                Dispose(true);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (BackColorBrush != null)
                        BackColorBrush.Dispose();

                    if (ForeColorBrush != null)
                        ForeColorBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Initialize is virtual, so a subclass override runs from this constructor before the
        /// subclass's own constructor body.
        /// </summary>
        public DALTALIXDataGridViewComboBoxCell()
            : base()
        {
            Initialize();
        }

        public ComboBox ComboBox
        {
            get { return (EditingComboBox != null ? EditingComboBox : null); }
        }

        public DALTALIXDataGridViewComboBoxColumn ComboBoxColumn
        {
            get { return OwningColumn as DALTALIXDataGridViewComboBoxColumn; }
        }

        /// <summary>
        /// Copied to the editing combo in InitializeEditingControl; Initialize sets it to DropDown.
        /// </summary>
        public ComboBoxStyle DropDownStyle { get; set; }

        public DALTALIXDataGridViewComboBoxEditingControl EditingComboBox { get; protected set; }

        /// <summary>
        /// -1 means "not yet measured": ComboBoxDropDown then measures the items and stores the
        /// result, and each new edit session sets it back to -1.
        /// </summary>
        public int MaxDropDownWidth { get; set; }

        /// <summary>
        /// Gates every virtual notification hook; when it is false, the combo and grid events are
        /// still handled, but no hook runs.
        /// </summary>
        public bool RaiseDALTALIXCellEvents { get; set; }

        /// <summary>
        /// Hides the base property: reads come from the editing combo when one is attached and fall
        /// back to the cache otherwise, and writes go through SetIndex.
        /// </summary>
        public new int SelectedIndex
        {
            get { return GetIndex(); }
            set { SetIndex(value); }
        }

        public new object SelectedItem
        {
            get { return GetItem(); }
            set { SetItem(value); }
        }

        protected int SelectedIndexInternal { get; set; }
        protected object SelectedItemInternal { get; set; }
        protected string SelectedTextInternal { get; set; }
        protected string TextInternal { get; set; }

        private Type CellType { get; set; }

        /// <summary>
        /// Runs just before the list opens and sets its width with CB_SETDROPPEDWIDTH. Any
        /// DropDownWidth other than 1 is used as given. When it is 1, the width is
        /// MaxDropDownWidth, which is first measured if it is -1. Example: with a widest item 120
        /// px wide and a 17 px scroll bar, the width is 120 + 17 + 2 = 139.
        /// </summary>
        private void ComboBoxDropDown(object sender, EventArgs e)
        {
            ComboBox comboBox = ComboBox;

            if (comboBox != null)
            {
                int ddWidth = (int)User32.SendMessage(comboBox, CB.GETDROPPEDWIDTH, 0, 0);

                if (DropDownWidth != 1)
                {
                    ddWidth = DropDownWidth;
                }
                else
                {
                    if (MaxDropDownWidth == -1)
                    {
                        int ddWidthMax = -1;

                        // With no items, ddWidthMax stays -1, so the measured width is the scroll
                        // bar width plus 1.
                        foreach (object item in Items)
                        {
                            Size s = TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.Font);
                            ddWidthMax = (ddWidthMax > s.Width ? ddWidthMax : s.Width);
                        }
                        MaxDropDownWidth = ddWidthMax + SystemInformation.VerticalScrollBarWidth + 2;
                    }

                    // Whichever way MaxDropDownWidth was obtained, ddWidth ends equal to it on
                    // this branch.
                    if (MaxDropDownWidth != ddWidth)
                    {
                        ddWidth = MaxDropDownWidth;
                    }
                }
                User32.SendMessage(comboBox, CB.SETDROPPEDWIDTH, ddWidth, 0);
            }
        }

        /// <summary>
        /// Copies the combo's selection into the caches before the hook runs, so the hook and the
        /// later GetFormattedValue calls see the new item. The hook is skipped for an empty
        /// selection (index -1 or a null item).
        /// </summary>
        private void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = ComboBox;

            if (comboBox != null)
            {
                SelectedItemInternal = comboBox.SelectedItem;
                SelectedIndexInternal = comboBox.SelectedIndex;

                if (comboBox.SelectedIndex > -1 && comboBox.SelectedItem != null && RaiseDALTALIXCellEvents)
                {
                    OnComboBoxSelectedItemChanged();
                }
            }
        }

        private void ComboBoxTextChanged(object sender, EventArgs e)
        {
            if (RaiseDALTALIXCellEvents)
            {
                OnTextChanged();
            }
        }

        /// <summary>
        /// Handles owner drawing for each list entry; the edit portion arrives with index -1 and is
        /// left to the default painting.
        /// </summary>
        private void DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox comboBox = ComboBox;

            if (comboBox != null && e != null && e.Index > -1)
            {
                OnDrawItem(comboBox, e);
            }
        }

        /// <summary>
        /// Grid-wide event that is subscribed only while this cell is edited, forwarded to the hook
        /// when notifications are enabled.
        /// </summary>
        private void CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (RaiseDALTALIXCellEvents)
            {
                OnDirtyStateChanged();
            }
        }

        /// <summary>
        /// CellValidating fires for every cell of the grid, so only events whose row and column
        /// match this cell are passed to OnValidating.
        /// </summary>
        private void Validating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.RowIndex > -1 && e.ColumnIndex > -1
                && RowIndex == e.RowIndex && ColumnIndex == e.ColumnIndex
                && RaiseDALTALIXCellEvents)
            {
                OnValidating(e);
            }
        }

        /// <summary>
        /// A parameterless clone is treated as a clone for a new row; subclasses use the flag to
        /// decide whether to drop per-row state.
        /// </summary>
        public override object Clone() { return Clone(true); }

        public object Clone(bool newRow) { return CloneInternal(newRow); }

        public override Type EditType
        {
            get
            {
                return typeof(DALTALIXDataGridViewComboBoxEditingControl);
            }
        }

        /// <summary>
        /// Undoes every subscription that InitializeEditingControl made; removing a handler through
        /// a new delegate works because delegates to the same method on the same target compare
        /// equal. This must run before EditingComboBox is cleared, because ComboBox returns
        /// EditingComboBox and would be null afterwards.
        /// </summary>
        public override void DetachEditingControl()
        {
            DataGridView.CellValidating -= new DataGridViewCellValidatingEventHandler(Validating);
            DataGridView.CurrentCellDirtyStateChanged -= new EventHandler(CurrentCellDirtyStateChanged);
            ComboBox.DrawItem -= new DrawItemEventHandler(DrawItem);
            ComboBox.DropDown -= new EventHandler(ComboBoxDropDown);
            ComboBox.SelectedIndexChanged -= new EventHandler(ComboBoxSelectedIndexChanged);
            ComboBox.TextChanged -= new EventHandler(ComboBoxTextChanged);
            EditingComboBox.ComboBoxCell = null;
            EditingComboBox = null;
            base.DetachEditingControl();
        }

        /// <summary>
        /// Prepares the shared editing combo for this cell. It mounts the control if needed, clears
        /// all bindings left by the previously edited cell, applies this cell's list and style
        /// settings, restores the selection, and only then subscribes to events, so the selection
        /// set here does not raise the cell's hooks.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
            DataGridViewCellStyle dataGridViewCellStyle)
        {
            DataGridView dgv = DataGridView;

            //add to editing panel
            if (dgv.EditingControl.Parent == null)
            {
                dgv.EditingControl.CausesValidation = dgv.CausesValidation;
                dgv.EditingPanel.CausesValidation = dgv.CausesValidation;
                dgv.EditingControl.Visible = true;
                dgv.EditingPanel.Visible = false;
                dgv.Controls.Add(dgv.EditingPanel);
                dgv.EditingPanel.Controls.Add(dgv.EditingControl);
            }

            EditingComboBox = DataGridView.EditingControl as DALTALIXDataGridViewComboBoxEditingControl;
            EditingComboBox.ComboBoxCell = this;
            ComboBox comboBox = ComboBox;
            if (comboBox != null)
            {
                // The editing panel takes the selection colour so it matches a selected cell
                // behind the control. Mono has no editing panel: its control sits on the grid.
                if ((GetInheritedState(rowIndex) & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected && comboBox.Parent is Panel)
                    comboBox.Parent.BackColor = dataGridViewCellStyle.SelectionBackColor;

                //force comboBox initialization
                IntPtr handle = comboBox.Handle;
                if (comboBox.Parent != null)
                    handle = comboBox.Parent.Handle;

                comboBox.FormattingEnabled = true;
                comboBox.MaxDropDownItems = MaxDropDownItems;
                comboBox.DropDownWidth = DropDownWidth;

                //update comboBox
                comboBox.DataSource = null;
                comboBox.ValueMember = null;
                comboBox.Items.Clear();
                comboBox.SelectedText = null;
                comboBox.Text = null;

                comboBox.DataSource = DataSource;
                comboBox.DisplayMember = DisplayMember;
                comboBox.ValueMember = ValueMember;
                comboBox.Sorted = Sorted;
                comboBox.FlatStyle = FlatStyle;
                comboBox.DropDownStyle = DropDownStyle;
                // Owner drawing is needed for the DrawItem handler to be called at all; it routes
                // drawing through OnDrawItem.
                comboBox.DrawMode = DrawMode.OwnerDrawFixed;
                if (AutoComplete)
                {
                    comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
                    comboBox.AutoCompleteMode = AutoCompleteMode.Append;
                }
                else
                {
                    comboBox.AutoCompleteMode = AutoCompleteMode.None;
                    comboBox.AutoCompleteSource = AutoCompleteSource.None;
                }

                // Selection is restored in order: the cached index first; otherwise the initial
                // formatted text through the Text setter (SetText); otherwise the first entry.
                if (SelectedIndexInternal > -1)
                {
                    comboBox.SelectedIndex = SelectedIndexInternal;
                }
                else
                {
                    string initialText = initialFormattedValue as string;
                    if (initialText != null)
                    {
                        Text = initialText;
                    }
                    else
                    {
                        comboBox.SelectedIndex = 0;
                    }
                }

                //reset initial drop down width
                MaxDropDownWidth = -1;

                comboBox.DrawItem += new DrawItemEventHandler(DrawItem);
                comboBox.DropDown += new EventHandler(ComboBoxDropDown);
                comboBox.SelectedIndexChanged += new EventHandler(ComboBoxSelectedIndexChanged);
                comboBox.TextChanged += new EventHandler(ComboBoxTextChanged);

                // update row if needed
                if (OwningRow.Height > 21)
                {
                    Rectangle rect = DataGridView.GetCellDisplayRectangle(ColumnIndex, rowIndex, true);
                    rect.Y += 21;
                    rect.Height -= 21;
                    DataGridView.Invalidate(rect);
                }

                DataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(Validating);
                DataGridView.CurrentCellDirtyStateChanged += new EventHandler(CurrentCellDirtyStateChanged);
            }
        }

        /// <summary>
        /// Shows the selected item's ToString whenever the getter, which reads the attached combo
        /// or the cache, returns an item. Otherwise the raw value is formatted, with null treated
        /// as an empty string. A conversion failure raises the grid's DataError, and the exception
        /// is rethrown only when the handler leaves ThrowException set.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            object formattedValue = String.Empty;
            if (SelectedItem != null)
            {
                formattedValue = SelectedItem.ToString();
            }
            else
            {
                try
                {
                    if (value == null) value = String.Empty;

                    formattedValue = FormatObject(value, FormattedValueType,
                        TypeDescriptor.GetConverter(ValueType != null ? ValueType : value.GetType()),
                        TypeDescriptor.GetConverter(FormattedValueType), cellStyle.Format, cellStyle.FormatProvider, cellStyle.NullValue);
                }
                catch (Exception exception)
                {
                    DataGridViewDataErrorEventArgs error = new DataGridViewDataErrorEventArgs(exception, ColumnIndex, rowIndex, context);
                    RaiseDataError(error);
                    if (error.ThrowException)
                        throw error.Exception;
                }
            }
            return formattedValue;
        }

        /// <summary>
        /// Supplies the default converters for ValueType and FormattedValueType when the grid
        /// passes none, then delegates to ParseObject.
        /// </summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            return ParseObject(formattedValue, ValueType, FormattedValueType,
                (valueTypeConverter == null ? TypeDescriptor.GetConverter(ValueType) : valueTypeConverter),
                (formattedValueTypeConverter == null ? TypeDescriptor.GetConverter(FormattedValueType) : formattedValueTypeConverter),
                cellStyle.FormatProvider, cellStyle.NullValue);
        }

        #region Private and Protected Methods

        /// <summary>
        /// Turns an InvalidCastException from Convert.ChangeType into a FormatException, which the
        /// grid's formatting and parsing treat as a data error; other exceptions pass through
        /// unchanged.
        /// </summary>
        protected object ChangeType(object value, Type type, IFormatProvider formatInfo)
        {
            try
            {
                return Convert.ChangeType(value, type, formatInfo);
            }
            catch (InvalidCastException ex)
            {
                throw new FormatException(ex.Message, ex);
            }
        }

        protected DALTALIXDataGridViewComboBoxCell CloneInternal() { return CloneInternal(true); }

        /// <summary>
        /// Copies this cell's own settings and selection cache on top of the base clone; the newRow
        /// flag is unused here and serves overrides.
        /// </summary>
        protected virtual DALTALIXDataGridViewComboBoxCell CloneInternal(bool newRow)
        {
            DALTALIXDataGridViewComboBoxCell cell = base.Clone() as DALTALIXDataGridViewComboBoxCell;
            cell.DropDownStyle = DropDownStyle;
            cell.MaxDropDownWidth = MaxDropDownWidth;
            cell.RaiseDALTALIXCellEvents = RaiseDALTALIXCellEvents;
            cell.SelectedItemInternal = SelectedItemInternal;
            cell.SelectedIndexInternal = SelectedIndexInternal;
            return cell;
        }

        /// <summary>
        /// Converts a cell value for display and tries the options in this order: a string returned
        /// as is, an IFormattable with a format string, a value whose type is already assignable,
        /// the passed converters when they differ from the defaults, then the default converters,
        /// and then IConvertible. If none applies, it throws FormatException. Example: the int 5
        /// with format "D3" and a string target returns "005" at the second step.
        /// </summary>
        protected object FormatObject(object value, Type targetType, TypeConverter sourceConverter,
            TypeConverter targetConverter, string formatString, IFormatProvider formatInfo, object formattedNullValue)
        {
            Type formattedValueType = typeof(System.String);
            // The column's ValueType takes precedence over the runtime type of the value, so the
            // converter chosen here can differ from the value's own type.
            Type valueType = (ValueType != null ? ValueType : value.GetType());
            if (valueType == formattedValueType && valueType == targetType)
            {
                return value;
            }

            if (targetType == formattedValueType && value is IFormattable && !string.IsNullOrEmpty(formatString))
            {
                return (value as IFormattable).ToString(formatString, formatInfo);
            }

            if (value != null && targetType.IsAssignableFrom(valueType))
            {
                return value;
            }

            // Converters equal to the default ones for the type are skipped at this step and
            // retried below; this lets a custom converter passed in win over the default one for
            // the type.
            TypeConverter valueTypeConverter = TypeDescriptor.GetConverter(valueType);
            if (sourceConverter != null && sourceConverter != valueTypeConverter && sourceConverter.CanConvertTo(targetType))
            {
                return sourceConverter.ConvertTo(null, GetFormatterCulture(formatInfo), value, targetType);
            }

            TypeConverter targetTypeConverter = TypeDescriptor.GetConverter(targetType);
            if (targetConverter != null && targetConverter != targetTypeConverter && targetConverter.CanConvertFrom(valueType))
            {
                return targetConverter.ConvertFrom(null, GetFormatterCulture(formatInfo), value);
            }


            if (sourceConverter == null) sourceConverter = valueTypeConverter;
            if (targetConverter == null) targetConverter = targetTypeConverter;


            if (sourceConverter != null && sourceConverter.CanConvertTo(targetType))
            {
                return sourceConverter.ConvertTo(null, GetFormatterCulture(formatInfo), value, targetType);
            }

            if (targetConverter != null && targetConverter.CanConvertFrom(valueType))
            {
                return targetConverter.ConvertFrom(null, GetFormatterCulture(formatInfo), value);
            }

            if (value is IConvertible)
            {
                return ChangeType(value, targetType, GetFormatterCulture(formatInfo));
            }

            throw new FormatException();
        }

        /// <summary>
        /// A provider that is not a CultureInfo, such as a bare NumberFormatInfo, is ignored, and
        /// the current culture is used instead.
        /// </summary>
        protected CultureInfo GetFormatterCulture(IFormatProvider formatInfo)
        {
            if (formatInfo is CultureInfo) return formatInfo as CultureInfo;

            return CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// When the combo is attached, the assignment inside the expression refreshes the cache on
        /// every read; GetItem and GetText follow the same pattern.
        /// </summary>
        protected virtual int GetIndex()
        {
            return (ComboBox != null ? SelectedIndexInternal = ComboBox.SelectedIndex : SelectedIndexInternal);
        }

        protected virtual object GetItem()
        {
            return (ComboBox != null ? SelectedItemInternal = ComboBox.SelectedItem : SelectedItemInternal);
        }

        protected virtual string GetText()
        {
            return (ComboBox != null ? TextInternal = ComboBox.Text : TextInternal);
        }

        /// <summary>
        /// Sets the defaults: DropDown style, drop-down width not yet measured, notifications
        /// enabled and no selection (index -1).
        /// </summary>
        protected virtual void Initialize()
        {
            CellType = GetType();
            DropDownStyle = ComboBoxStyle.DropDown;
            MaxDropDownWidth = -1;
            RaiseDALTALIXCellEvents = true;
            SelectedIndexInternal = -1;
        }

        /// <summary>
        /// Looks up a public static Parse on the target type, trying (string, NumberStyles,
        /// IFormatProvider), then (string, IFormatProvider), then (string). It returns null when
        /// none exists. NumberStyles.Any lets, for example, "1,234" parse to 1234 for int under a
        /// culture that uses ',' for grouping. Exceptions thrown inside Parse are rethrown as a
        /// FormatException that carries the inner message.
        /// </summary>
        protected object InvokeStringParseMethod(object value, Type targetType, IFormatProvider formatInfo, Type stringType)
        {
            try
            {
                MethodInfo parseMethod = targetType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null,
                    new Type[] { stringType, typeof(NumberStyles), typeof(IFormatProvider) }, null);

                if (parseMethod != null)
                {
                    return parseMethod.Invoke(null, new object[] { (string)value, NumberStyles.Any, formatInfo });
                }

                parseMethod = targetType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null,
                    new Type[] { stringType, typeof(IFormatProvider) }, null);

                if (parseMethod != null)
                {
                    return parseMethod.Invoke(null, new object[] { (string)value, formatInfo });
                }

                parseMethod = targetType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null,
                    new Type[] { stringType }, null);

                if (parseMethod != null)
                {
                    return parseMethod.Invoke(null, new object[] { (string)value });
                }

                return null;
            }
            catch (TargetInvocationException targetInvocationException)
            {
                throw new FormatException(targetInvocationException.InnerException.Message, targetInvocationException.InnerException);
            }
        }

        protected virtual void OnComboBoxSelectedItemChanged() { }

        protected virtual void OnDirtyStateChanged() { }

        protected virtual void OnDrawItem(ComboBox comboBox, DrawItemEventArgs e)
        {
            // The using block disposes both brushes once background, text and focus rectangle are
            // drawn; overrides of the two steps share the same brushes.
            using (DALTALIXDrawItemEventArgs ze = OnGetDrawItemEventArgs(e))
            {
                OnDrawItemBackground(comboBox, ze);
                OnDrawItemText(comboBox, ze);
                ze.DrawFocusRectangle();
            }
        }

        protected virtual void OnDrawItemBackground(ComboBox comboBox, DALTALIXDrawItemEventArgs ze)
        {
            ze.Graphics.FillRectangle(ze.BackColorBrush, ze.Bounds);
        }

        protected virtual void OnDrawItemText(ComboBox comboBox, DALTALIXDrawItemEventArgs ze)
        {
            // Items are looked up by the index the combo passes, and the text comes from
            // GetItemText, so DisplayMember and formatting apply.
            ze.Graphics.DrawString(comboBox.GetItemText(comboBox.Items[ze.Index]), ze.Font, ze.ForeColorBrush, ze.Bounds, StringFormat.GenericDefault);
        }

        /// <summary>
        /// Colours and font come from the grid's DefaultCellStyle, not from this cell's style; an
        /// item in the Selected state gets the selection colours.
        /// </summary>
        protected virtual DALTALIXDrawItemEventArgs OnGetDrawItemEventArgs(DrawItemEventArgs e)
        {
            Color bckColor = Color.Empty;
            Color txtColor = Color.Empty;
            if ((e.State & DrawItemState.Selected) == 0)
            {
                bckColor = DataGridView.DefaultCellStyle.BackColor;
                txtColor = DataGridView.DefaultCellStyle.ForeColor;
            }
            else
            {
                bckColor = DataGridView.DefaultCellStyle.SelectionBackColor;
                txtColor = DataGridView.DefaultCellStyle.SelectionForeColor;
            }

            return new DALTALIXDrawItemEventArgs(e.Graphics, DataGridView.DefaultCellStyle.Font, e.Bounds,
                e.Index, e.State, txtColor, bckColor);
        }

        protected virtual void OnTextChanged() { }

        protected virtual void OnValidating(DataGridViewCellValidatingEventArgs e) { }

        /// <summary>
        /// Reverses FormatObject for user input. A string that targets a primitive type is first
        /// tried through the type's Parse method; after that come assignable types, custom then
        /// default converters and IConvertible, and finally a FormatException. Example: "42" with
        /// an int target returns 42 from Int32.Parse. Input that Parse rejects surfaces as a
        /// FormatException.
        /// </summary>
        protected object ParseObject(object formattedValue, Type targetType, Type sourceType, TypeConverter targetConverter,
            TypeConverter sourceConverter, IFormatProvider formatInfo, object formattedNullValue)
        {
            Type formattedValueType = typeof(String);
            // A null input takes the declared source type, so the string-to-string step returns
            // null unchanged when both types are string.
            Type valueType = (formattedValue != null ? formattedValue.GetType() : sourceType);
            if (valueType == formattedValueType && valueType == targetType)
            {
                return formattedValue;
            }

            if (valueType == formattedValueType && targetType.IsPrimitive)
            {
                object result = InvokeStringParseMethod(formattedValue, targetType, formatInfo, formattedValueType);
                // A null result means the type has no matching Parse method, and conversion falls
                // through to the later steps.
                if (result != null) return result;
            }

            if (formattedValue != null && targetType.IsAssignableFrom(valueType))
            {
                return formattedValue;
            }

            TypeConverter targetTypeConverter = TypeDescriptor.GetConverter(targetType);
            // Unlike the earlier checks, the converter checks test sourceType, the declared
            // formatted type, rather than the runtime type of the input.
            if (targetConverter != null && targetTypeConverter != targetConverter && targetConverter.CanConvertFrom(sourceType))
            {
                return targetConverter.ConvertFrom(null, GetFormatterCulture(formatInfo), formattedValue);
            }

            TypeConverter sourceTypeConverter = TypeDescriptor.GetConverter(sourceType);
            if (sourceConverter != null && sourceTypeConverter != sourceConverter && sourceConverter.CanConvertTo(targetType))
            {
                return sourceConverter.ConvertTo(null, GetFormatterCulture(formatInfo), formattedValue, targetType);
            }

            if (targetConverter == null) targetConverter = targetTypeConverter;
            if (sourceConverter == null) sourceConverter = sourceTypeConverter;

            if (targetConverter != null && targetConverter.CanConvertFrom(sourceType))
            {
                return targetConverter.ConvertFrom(null, GetFormatterCulture(formatInfo), formattedValue);
            }

            if (sourceConverter != null && sourceConverter.CanConvertTo(targetType))
            {
                return sourceConverter.ConvertTo(null, GetFormatterCulture(formatInfo), formattedValue, targetType);
            }

            if (formattedValue is IConvertible)
            {
                return ChangeType(formattedValue, targetType, formatInfo);
            }

            throw new FormatException();
        }

        /// <summary>
        /// While editing, the combo itself validates the index, and the cache stores what the combo
        /// reports. Without the combo, only an IList data source allows a selection: indexes from
        /// -1 to Count-1 are accepted and others throw. Example: with 3 entries, 2 selects the last
        /// one, -1 clears the selection and 3 throws. Any other data source resets the selection to
        /// none, whatever the value.
        /// </summary>
        protected virtual void SetIndex(int value)
        {
            if (ComboBox != null)
            {
                SelectedIndexInternal = ComboBox.SelectedIndex = value;
                SelectedItemInternal = ComboBox.SelectedItem;
            }
            else
            {
                IList ds = DataSource as IList;
                if (ds == null)
                {
                    SelectedIndexInternal = -1;
                    SelectedItemInternal = null;
                }
                else
                {
                    if (value < -1 || value >= ds.Count) throw new ArgumentOutOfRangeException();

                    SelectedIndexInternal = value;
                    SelectedItemInternal = (value > -1 ? ds[value] : null);
                }
            }
        }

        /// <summary>
        /// Without the combo, the item is cached even when it is not in the list; the index is then
        /// -1, as it is when the data source is not an IList.
        /// </summary>
        protected virtual void SetItem(object value)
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

                IList items = DataSource as IList;

                if (items != null)
                    index = items.IndexOf(value);

                SelectedIndexInternal = index;
            }
        }

        /// <summary>
        /// Without the combo, the first entry whose ToString equals the text under the current
        /// culture is selected, and a miss leaves no selection. The cached text becomes an empty
        /// string for null.
        /// </summary>
        protected virtual void SetText(string value)
        {
            if (ComboBox != null)
            {
                ComboBox.Text = value;
                SelectedItemInternal = ComboBox.SelectedItem;
                SelectedIndexInternal = ComboBox.SelectedIndex;
            }
            else
            {
                SelectedItemInternal = null;
                SelectedIndexInternal = -1;

                if (value != null)
                {
                    if (DataSource is IList)
                    {
                        IList list = DataSource as IList;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (string.Equals(list[i].ToString(), value, StringComparison.CurrentCulture))
                            {
                                SelectedIndexInternal = i;
                                SelectedItemInternal = list[i];
                                break;
                            }
                        }
                    }
                }
            }

            TextInternal = (value != null ? value : String.Empty);
        }

        #endregion

        /// <summary>
        /// The setter caches null as an empty string, but passes the value unchanged to an attached
        /// combo.
        /// </summary>
        public string SelectedText
        {
            get { return (ComboBox != null ? SelectedTextInternal = ComboBox.SelectedText : SelectedTextInternal); }
            set
            {
                if (value != null)
                    SelectedTextInternal = value;
                else
                    SelectedTextInternal = String.Empty;

                if (ComboBox != null)
                    ComboBox.SelectedText = value;
            }
        }

        /// <summary>
        /// Selection position and length exist only while editing: the getters then return 0, and
        /// the setters are ignored.
        /// </summary>
        public int SelectionLength
        {
            get { return (ComboBox != null ? ComboBox.SelectionLength : 0); }
            set { if (ComboBox != null) ComboBox.SelectionLength = value; }
        }

        public int SelectionStart
        {
            get { return (ComboBox != null ? ComboBox.SelectionStart : 0); }
            set { if (ComboBox != null) ComboBox.SelectionStart = value; }
        }

        /// <summary>
        /// Goes through the virtual GetText and SetText, so a subclass changes both how text is
        /// read and how it is matched to an item.
        /// </summary>
        public string Text
        {
            get { return GetText(); }
            set { SetText(value); }
        }
    }
}

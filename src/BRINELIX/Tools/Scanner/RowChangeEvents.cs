/*
 * Four EventArgs subclasses, one per table's row type, each hold a row and a DataRowAction that
 * are set in the constructor and exposed read-only, so a handler gets the changed row together
 * with the kind of change.
 */
using System;
using System.Data;

namespace BRINELIX.Tools.Scanner {
    /// <summary>
    /// Pairs a changed device row with the DataRowAction describing the change; the same shape
    /// repeats for the manufacturer, product and removable-drive tables.
    /// </summary>
    public class USBDeviceRowChangeEvent : EventArgs {
        private USBDeviceRow eventRow;
        private DataRowAction eventAction;

        /// <summary>
        /// Stores both arguments as given, with no null check, so Row returns a null row unchanged;
        /// with no setters, the pair cannot change after construction.
        /// </summary>
        public USBDeviceRowChangeEvent(USBDeviceRow row, DataRowAction action) {
            this.eventRow = row;
            this.eventAction = action;
        }

        public USBDeviceRow Row {
            get {
                return this.eventRow;
            }
        }

        /// <summary>
        /// A DataRowAction value such as Add, Change or Delete tells a handler how to read Row, for
        /// example whether the row was just added or is being deleted.
        /// </summary>
        public DataRowAction Action {
            get {
                return this.eventAction;
            }
        }
    }

    public class ManufacturerRowChangeEvent : EventArgs {
        private ManufacturerRow eventRow;
        private DataRowAction eventAction;

        /// <summary>
        /// Follows the same rule as the device event: values are kept as passed and never replaced.
        /// </summary>
        public ManufacturerRowChangeEvent(ManufacturerRow row, DataRowAction action) {
            this.eventRow = row;
            this.eventAction = action;
        }

        public ManufacturerRow Row {
            get {
                return this.eventRow;
            }
        }

        public DataRowAction Action {
            get {
                return this.eventAction;
            }
        }
    }

    public class ProductRowChangeEvent : EventArgs {
        private ProductRow eventRow;
        private DataRowAction eventAction;

        /// <summary>
        /// Product rows follow the same rule: the row and action are fixed once constructed.
        /// </summary>
        public ProductRowChangeEvent(ProductRow row, DataRowAction action) {
            this.eventRow = row;
            this.eventAction = action;
        }

        public ProductRow Row {
            get {
                return this.eventRow;
            }
        }

        public DataRowAction Action {
            get {
                return this.eventAction;
            }
        }
    }

    /// <summary>
    /// Carries the changed row from the removable-drive table.
    /// </summary>
    public class RSDeviceRowChangeEvent : EventArgs {
        private RSDeviceRow eventRow;
        private DataRowAction eventAction;

        public RSDeviceRowChangeEvent(RSDeviceRow row, DataRowAction action) {
            this.eventRow = row;
            this.eventAction = action;
        }

        public RSDeviceRow Row {
            get {
                return this.eventRow;
            }
        }

        /// <summary>
        /// Action is read the same way here as for the other three tables.
        /// </summary>
        public DataRowAction Action {
            get {
                return this.eventAction;
            }
        }
    }
}

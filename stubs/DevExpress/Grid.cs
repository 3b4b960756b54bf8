// Stand-in for DevExpress.XtraGrid (DevExpress WinForms): the grid is a read-only DataGridView of its
// DataSource.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        public GridControl()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            ReadOnly = true;
        }

        public BaseView MainView { get; set; }
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public virtual void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : BaseView
    {
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public override void EndInit()
        {
            if (GridControl != null) GridControl.ReadOnly = OptionsBehavior.ReadOnly;
        }
    }

    public class GridOptionsBehavior
    {
        public bool ReadOnly { get; set; }
    }

    public class GridOptionsView
    {
        /// <summary>
        /// Only stored in this stub, which has no group panel; in DevExpress, true shows the panel
        /// for grouping by a column.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
    }
}

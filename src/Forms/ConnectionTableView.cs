/*
 * Shows the current Table in a freshly created connection form on each Show call and disposes the
 * form once the modal dialog closes. Controller is always null.
 */
using VELVORA.Core.Contracts;
using VELVORA.DBAdmin.Contracts;
using System;
using System.Data;

namespace VELVORA.DBAdmin.Forms
{
    public class ConnectionTableView : IConnectionTableView
    {
        private readonly Func<ConnectionTableForm> createForm;

        public ConnectionTableView(Func<ConnectionTableForm> createForm)
        {
            this.createForm = createForm;
            Controller = null;
        }

        public IControllerBase Controller { get; }
        public DataTable Table { get; set; }

        public void Show()
        {
            using (var form = createForm())
            {
                form.Show(Table);
            }
        }
    }
}

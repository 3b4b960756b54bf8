/*
 * Declares a view that shows a DataTable and exposes its controller.
 */
using System.Data;
using VELVORA.Core.Contracts;

namespace VELVORA.DBAdmin.Contracts
{
    public interface IConnectionTableView
    {
        IControllerBase Controller { get; }
        DataTable Table { get; set; }
        void Show();
    }
}

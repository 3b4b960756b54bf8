/*
 * Shows and hides a wait notice with a caption and description.
 */
namespace VELVORA.Core.Contracts.Controller
{
    public interface IWaitController
    {
        void Show(string caption, string description);
        void Hide();
    }
}

namespace VELVORA.Core.Contracts.Services
{
    public interface ITrigger<T>
    {
        void Execute(params T[] args);
    }

    public interface IFileService
    {
        /// <summary>The chosen file's path, or null when cancelled.</summary>
        string Open(string filter);
    }
}

using VELVORA.Core.Forms.Editors;
using VELVORA.GEObüro.Editors;

namespace VELVORA.Core.Forms.Initializer
{
    public class WrapperControlEditorAttacher
    {
        public WrapperControlEditorAttacher(RepositoryAdapter repositoryAdapter)
        {
            RepositoryAdapter = repositoryAdapter;
        }

        public RepositoryAdapter RepositoryAdapter { get; }

        /// <summary>The wrapper's editor offers the rows the adapter loads for its TabellenName.</summary>
        public void AttachEditor(EditorWrapperControl wrapper)
        {
            RepositoryAdapter.Attach(wrapper.TabellenName, wrapper.Edit);
        }
    }
}

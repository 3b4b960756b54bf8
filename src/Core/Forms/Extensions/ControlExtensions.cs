using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using VELVORA.Core.Commands;

namespace VELVORA.Core.Forms.Extensions
{
    public static class ControlExtensions
    {
        /// <summary>Checked follows the bool property of source (and is written back).</summary>
        public static void BindCheckedPoco(this CheckEdit checkEdit, object source, string property)
        {
            checkEdit.DataBindings.Add(nameof(checkEdit.Checked), source, property, false, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>A click runs the command when it can execute; Enabled follows CanExecute.</summary>
        public static void AddCommand(this SimpleButton button, DefaultCommand command)
        {
            button.Click += (s, e) =>
            {
                if (command.CanExecute()) command.Execute();
            };
            Follow(command, enabled => button.Enabled = enabled);
        }

        /// <summary>As above for the editor's button of that kind (LookUpEdit is a ButtonEdit).</summary>
        public static void AddCommand(this ButtonEdit buttonEdit, DefaultCommand command, ButtonPredefines kind)
        {
            var editorButton = buttonEdit.Properties.Buttons.First(b => b.Kind == kind);
            buttonEdit.ButtonClick += (s, e) =>
            {
                if (e.Button == editorButton && command.CanExecute()) command.Execute();
            };
            Follow(command, enabled => editorButton.Enabled = enabled);
        }

        private static void Follow(DefaultCommand command, Action<bool> setEnabled)
        {
            command.CanExecuteChanged += (s, e) => setEnabled(command.CanExecute());
            setEnabled(command.CanExecute());
        }
    }
}

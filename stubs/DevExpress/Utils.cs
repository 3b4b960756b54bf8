// Stand-in for DevExpress.Utils (DevExpress WinForms): the enums DBAdmin sets, and the helper that
// lets the stand-in controls' bindings follow INotifyPropertyChanged (Mono's Binding does not).
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        Default,
        True,
        False
    }

    public enum Locations
    {
        Default,
        Left,
        Top,
        Right,
        Bottom
    }

    internal static class BindingFollower
    {
        /// <summary>
        /// Each binding added later re-reads its value when its source raises PropertyChanged for
        /// the bound field.
        /// </summary>
        internal static void Follow(ControlBindingsCollection bindings)
        {
            bindings.CollectionChanged += (s, e) =>
            {
                if (e.Action == CollectionChangeAction.Add && e.Element is Binding binding && binding.DataSource is INotifyPropertyChanged source)
                {
                    source.PropertyChanged += (o, a) =>
                    {
                        if (a.PropertyName == binding.BindingMemberInfo.BindingField)
                        {
                            binding.ReadValue();
                        }
                    };
                }
            };
        }
    }
}

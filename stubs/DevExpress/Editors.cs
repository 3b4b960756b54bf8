// Stand-in for DevExpress.XtraEditors (DevExpress WinForms): XtraForm and the editors DBAdmin uses,
// built on plain Windows Forms controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum ImageAlignToText
    {
        None,
        LeftTop,
        LeftCenter
    }

    public class XtraForm : Form
    {
        public XtraForm()
        {
            IconOptions = new FormIconOptions(this);
        }

        public FormIconOptions IconOptions { get; }
    }

    public class FormIconOptions
    {
        private readonly Form form;

        internal FormIconOptions(Form form)
        {
            this.form = form;
        }

        public Icon Icon { get => form.Icon; set => form.Icon = value; }
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            ImageOptions = new SimpleButtonImageOptions(this);
        }

        public SimpleButtonImageOptions ImageOptions { get; }
        public bool AutoWidthInLayoutControl { get; set; }
        /// <summary>
        /// StyleController is only stored in this stub, here and on the other editors; in
        /// DevExpress it supplies the editor's appearance.
        /// </summary>
        public object StyleController { get; set; }
    }

    public class SimpleButtonImageOptions
    {
        private readonly Button button;

        internal SimpleButtonImageOptions(Button button)
        {
            this.button = button;
        }

        public Image Image
        {
            get => button.Image;
            set
            {
                button.Image = value;
                button.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
        }

        /// <summary>
        /// ImageIndex and ImageToTextAlignment are only stored in this stub, which always puts the
        /// image before the text; in DevExpress they pick the image from a collection and place it.
        /// </summary>
        public int ImageIndex { get; set; }
        public ImageAlignToText ImageToTextAlignment { get; set; }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties.Changed = () =>
            {
                Text = Properties.Caption;
                AutoCheck = !Properties.ReadOnly;
            };
            BindingFollower.Follow(DataBindings);
        }

        public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
        public object StyleController { get; set; }
    }

    /// <summary>An editor: a plain control (Editor) inside, EditValue and bindings that follow the source.</summary>
    public class BaseEdit : Control
    {
        protected readonly Control Editor;

        protected BaseEdit(Control editor)
        {
            Editor = editor;
            editor.Dock = DockStyle.Fill;
            Controls.Add(editor);
            editor.TextChanged += (s, e) => OnEditorTextChanged();
            editor.Validating += (s, e) => OnValidating(e);
            BindingFollower.Follow(DataBindings);
        }

        public event EventHandler EditValueChanged;

        public object StyleController { get; set; }

        public override string Text { get => Editor?.Text ?? ""; set => Editor.Text = value; }

        /// <summary>
        /// EditValue is always the text in this stub; a DevExpress editor's EditValue can hold a
        /// value of any type.
        /// </summary>
        public virtual object EditValue { get => Text; set => Text = value?.ToString(); }

        protected virtual void OnEditorTextChanged()
        {
            OnTextChanged(EventArgs.Empty);
            RaiseEditValueChanged();
        }

        protected void RaiseEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Hands the current value to the Text and EditValue bindings now.</summary>
        protected void WriteBindings()
        {
            foreach (Binding binding in DataBindings)
            {
                if (binding.PropertyName == nameof(Text) || binding.PropertyName == nameof(EditValue))
                {
                    binding.WriteValue();
                }
            }
        }
    }

    public class MemoEdit : BaseEdit
    {
        public MemoEdit() : base(new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical })
        {
            Properties.Changed = () => ((TextBox)Editor).ReadOnly = Properties.ReadOnly;
        }

        public RepositoryItemMemoEdit Properties { get; } = new RepositoryItemMemoEdit();
    }

    /// <summary>A text box with one button per EditorButton (right side).</summary>
    public class ButtonEdit : BaseEdit
    {
        private readonly RepositoryItemButtonEdit properties;

        public ButtonEdit() : this(new TextBox(), new RepositoryItemButtonEdit())
        {
        }

        protected ButtonEdit(Control editor, RepositoryItemButtonEdit properties) : base(editor)
        {
            this.properties = properties;
            properties.Changed = Apply;
        }

        public event ButtonPressedEventHandler ButtonClick;

        public RepositoryItemButtonEdit Properties => properties;

        /// <summary>As a click on the button: the value goes to the bindings first.</summary>
        public void PerformClick(EditorButton button)
        {
            if (button.Enabled)
            {
                WriteBindings();
                ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));
            }
        }

        protected virtual void Apply()
        {
            // Combo is the drop-down arrow of the LookUpEdit's list.
            foreach (var button in properties.Buttons.Where(b => b.Control == null && b.Kind != ButtonPredefines.Combo))
            {
                var b = button;
                b.Control = new Button { Text = b.Kind == ButtonPredefines.OK ? "OK" : "…", Dock = DockStyle.Right, Width = 30, Enabled = b.Enabled };
                b.Control.Click += (s, e) => PerformClick(b);
                Controls.Add(b.Control);
            }
        }
    }

    /// <summary>
    /// A drop-down list of Properties.DataSource (a list, or a DataTable with ValueMember and
    /// DisplayMember). A pick sets EditValue and Text and goes to the bindings at once.
    /// </summary>
    public class LookUpEdit : ButtonEdit
    {
        private readonly ComboBox combo;
        private readonly Label nullLabel = new Label { ForeColor = SystemColors.GrayText, BackColor = SystemColors.Window, TextAlign = ContentAlignment.MiddleLeft };
        private readonly List<object> values = new List<object>();
        private IBindingList list;
        private object editValue;
        private bool syncing;

        public LookUpEdit() : base(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, new RepositoryItemLookUpEdit())
        {
            combo = (ComboBox)Editor;
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (!syncing)
                {
                    Pick();
                }
            };
            nullLabel.Click += (s, e) => combo.DroppedDown = true;
            Controls.Add(nullLabel);
            nullLabel.BringToFront();
        }

        public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)base.Properties;

        public override object EditValue
        {
            get => editValue;
            set
            {
                value = value is DBNull ? null : value;
                if (Equals(value, editValue)) return;
                editValue = value;
                ShowValue();
                RaiseEditValueChanged();
                OnTextChanged(EventArgs.Empty);
            }
        }

        public override string Text
        {
            get => combo?.SelectedIndex >= 0 ? (string)combo.SelectedItem : "";
            set
            {
                var index = combo.Items.IndexOf(value ?? "");
                EditValue = index >= 0 ? values[index] : null;
            }
        }

        protected override void OnEditorTextChanged()
        {
            // Pick and EditValue report the change themselves.
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            nullLabel.SetBounds(Editor.Left + 2, Editor.Top + 2, Math.Max(0, Editor.Width - 22), Editor.Height - 4);
        }

        protected override void Apply()
        {
            base.Apply();
            var source = Properties.DataSource is IListSource listSource ? listSource.GetList() : Properties.DataSource as IList;
            if (!ReferenceEquals(list, source))
            {
                if (list != null) list.ListChanged -= OnListChanged;
                list = source as IBindingList;
                if (list != null) list.ListChanged += OnListChanged;
            }
            syncing = true;
            combo.Items.Clear();
            values.Clear();
            foreach (var item in source ?? new object[0])
            {
                values.Add(Member(item, Properties.ValueMember));
                combo.Items.Add(Convert.ToString(Member(item, Properties.DisplayMember)));
            }
            syncing = false;
            ShowValue();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e) => Apply();

        private static object Member(object item, string member)
        {
            return string.IsNullOrEmpty(member) ? item : TypeDescriptor.GetProperties(item)[member]?.GetValue(item);
        }

        private void ShowValue()
        {
            syncing = true;
            combo.SelectedIndex = editValue == null ? -1 : values.FindIndex(v => Convert.ToString(v) == Convert.ToString(editValue));
            syncing = false;
            nullLabel.Text = Properties.NullText;
            nullLabel.Visible = combo.SelectedIndex < 0;
        }

        private void Pick()
        {
            editValue = combo.SelectedIndex >= 0 ? values[combo.SelectedIndex] : null;
            nullLabel.Visible = combo.SelectedIndex < 0;
            WriteBindings();
            RaiseEditValueChanged();
            OnTextChanged(EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Ellipsis,
        OK,
        Combo
    }

    public class EditorButton
    {
        private bool enabled = true;

        /// <summary>An Ellipsis button.</summary>
        public EditorButton() : this(ButtonPredefines.Ellipsis)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                if (Control != null) Control.Enabled = value;
            }
        }

        internal Button Control { get; set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The Properties of an editor; a change is handed to the editor.</summary>
    public class RepositoryItem : ISupportInitialize
    {
        internal Action Changed;
        private bool readOnly;

        public bool ReadOnly { get => readOnly; set => Set(ref readOnly, value); }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Changed?.Invoke();
        }

        protected void Set<T>(ref T field, T value)
        {
            field = value;
            Changed?.Invoke();
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption;

        public string Caption { get => caption; set => Set(ref caption, value); }
    }

    public class RepositoryItemMemoEdit : RepositoryItem
    {
    }

    public class RepositoryItemButtonEdit : RepositoryItem
    {
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();
    }

    public class RepositoryItemLookUpEdit : RepositoryItemButtonEdit
    {
        private object dataSource;
        private string valueMember;
        private string displayMember;
        private string nullText;

        public object DataSource { get => dataSource; set => Set(ref dataSource, value); }
        public string ValueMember { get => valueMember; set => Set(ref valueMember, value); }
        public string DisplayMember { get => displayMember; set => Set(ref displayMember, value); }
        public string NullText { get => nullText; set => Set(ref nullText, value); }
        /// <summary>
        /// ImmediatePopup is only stored in this stub, as are ShowHeader, ShowFooter and
        /// AcceptEditorTextAsNewValue; in DevExpress they change how the popup opens, looks and
        /// takes typed text.
        /// </summary>
        public bool ImmediatePopup { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public DefaultBoolean AcceptEditorTextAsNewValue { get; set; }
    }
}

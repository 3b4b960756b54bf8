// Stand-in for DevExpress.XtraLayout (DevExpress WinForms): the layout the designer code builds is
// placed once, absolutely, from the items' Location and Size. Groups become GroupBoxes, the tabbed
// group a TabControl; a group's Enabled (bindable) reaches the controls of its items.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType
    {
        Default,
        SupportHorzAlignment,
        Custom
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class LayoutControl : Control, ISupportInitialize
    {
        /// <summary>
        /// AllowCustomization is only stored in this stub; in DevExpress, true lets the user
        /// rearrange the layout at run time.
        /// </summary>
        public bool AllowCustomization { get; set; }
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public LayoutControlGroup Root { get; set; }

        public void BeginInit()
        {
        }

        /// <summary>
        /// The layout is placed once in this stub, so resizing the control later moves nothing,
        /// unlike DevExpress, which lays items out again.
        /// </summary>
        public void EndInit()
        {
            // The root group has no border: its items start at the indent.
            Place(Root, this, new Point(10, 10));
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            var bounds = Rectangle.Empty;
            foreach (Control control in Controls)
            {
                bounds = Rectangle.Union(bounds, control.Bounds);
            }
            return new Size(bounds.Right + 10, bounds.Bottom + 10);
        }

        /// <summary>Puts the items of the group into host, their Locations counted from origin.</summary>
        private static void Place(LayoutControlGroup group, Control host, Point origin)
        {
            group.Host = host;
            foreach (var item in group.Items)
            {
                var bounds = new Rectangle(origin + (Size)item.Location, item.Size);
                if (item is TabbedControlGroup tabbed)
                {
                    var tabs = new TabControl { Bounds = bounds };
                    host.Controls.Add(tabs);
                    foreach (LayoutControlGroup page in tabbed.TabPages)
                    {
                        var tab = new TabPage(page.Text);
                        tabs.TabPages.Add(tab);
                        Place(page, tab, new Point(4, 4) + (Size)page.Location);
                        if (page == tabbed.SelectedTabPage) tabs.SelectedTab = tab;
                    }
                }
                else if (item is LayoutControlGroup inner)
                {
                    var box = new GroupBox { Text = inner.Text, Bounds = bounds };
                    host.Controls.Add(box);
                    Place(inner, box, new Point(12, 24));
                }
                else if (item is LayoutControlItem controlItem && controlItem.Control != null)
                {
                    PlaceItem(controlItem, host, bounds);
                }
            }
        }

        private static void PlaceItem(LayoutControlItem item, Control host, Rectangle bounds)
        {
            var control = item.Control;
            bounds.Inflate(-2, -2);
            if (item.TextVisible && !string.IsNullOrEmpty(item.Text))
            {
                var top = item.TextLocation == Locations.Top;
                var label = new Label
                {
                    Text = item.Text,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Bounds = top
                        ? new Rectangle(bounds.X, bounds.Y, bounds.Width, item.TextSize.Height + 4)
                        : new Rectangle(bounds.X, bounds.Y, item.TextSize.Width + 12, Math.Min(control.Height, bounds.Height))
                };
                host.Controls.Add(label);
                if (top)
                {
                    bounds.Y += label.Height;
                    bounds.Height -= label.Height;
                }
                else
                {
                    bounds.X += label.Width;
                    bounds.Width -= label.Width;
                }
            }
            var width = item.ControlAlignment == ContentAlignment.MiddleRight ? control.Width : bounds.Width;
            control.Bounds = new Rectangle(bounds.Right - width, bounds.Y, width, Math.Min(control.Height, bounds.Height));
            host.Controls.Add(control);
        }
    }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        /// <summary>
        /// MinSize, MaxSize and SizeConstraintsType are only stored in this stub, which keeps the
        /// designer Size; DevExpress applies them as size limits.
        /// </summary>
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; } = true;
        public bool AllowHotTrack { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        /// <summary>
        /// This flag is not read in this stub: the control takes the item's width unless aligned
        /// MiddleRight, and never more than its own height.
        /// </summary>
        public bool FillControlToClientArea { get; set; } = true;
        public Locations TextLocation { get; set; }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
    }

    public class LayoutControlGroup : BaseLayoutItem, IBindableComponent
    {
        private Control host;
        private bool enabled = true;
        private BindingContext bindingContext;

        public LayoutControlGroup()
        {
            DataBindings = new ControlBindingsCollection(this);
            BindingFollower.Follow(DataBindings);
        }

        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
        /// <summary>
        /// This flag is not read in this stub: every nested group becomes a captioned GroupBox,
        /// whereas DevExpress draws no border or caption when it is false.
        /// </summary>
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public ControlBindingsCollection DataBindings { get; }

        public BindingContext BindingContext
        {
            get => bindingContext ?? (bindingContext = new BindingContext());
            set => bindingContext = value;
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                if (host != null) host.Enabled = value;
            }
        }

        internal Control Host
        {
            set
            {
                host = value;
                host.Enabled = enabled;
            }
        }
    }

    public class TabbedControlGroup : BaseLayoutItem
    {
        public List<BaseLayoutItem> TabPages { get; } = new List<BaseLayoutItem>();
        public BaseLayoutItem SelectedTabPage { get; set; }
    }
}

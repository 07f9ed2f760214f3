// Stand-in for the Android host: menus. Options menus are inflated from the app's Resources/menu files;
// the driver's `menu ITEMID` selects an item.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Java.Lang;

namespace Android.Views
{
    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public interface IMenu : IJavaObject
    {
        IMenuItem Add(string title);
        IMenuItem Add(ICharSequence title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, ICharSequence title);
        IMenuItem Add(int titleRes);
        ISubMenu AddSubMenu(string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        bool HasVisibleItems { get; }
        void Clear();
        void RemoveItem(int id);
        void RemoveGroup(int groupId);
        void SetGroupVisible(int group, bool visible);
        void SetGroupEnabled(int group, bool enabled);
        void SetGroupCheckable(int group, bool checkable, bool exclusive);
        void Close();
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
        ISubMenu SetHeaderTitle(string title);
        ISubMenu SetIcon(int iconRes);
    }

    public interface IContextMenu : IMenu { }
    public interface IContextMenuContextMenuInfo : IJavaObject { }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        ICharSequence TitleFormatted { get; }
        ICharSequence TitleCondensedFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        View ActionView { get; }
        Drawable Icon { get; }
        Intent Intent { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(ICharSequence title);
        IMenuItem SetTitle(int title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetActionView(View view);
        IMenuItem SetActionView(int resId);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        void SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetIntent(Intent intent);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
        bool ExpandActionView();
        bool CollapseActionView();
    }

    public class HostMenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Context _context;
        internal IMenuItemOnMenuItemClickListener ClickListener;
        internal HostMenuItem(Context context, int groupId, int itemId, int order, string title) { _context = context; GroupId = groupId; ItemId = itemId; Order = order; Title = title; }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string Title { get; private set; }
        public ICharSequence TitleFormatted => new Java.Lang.String(Title ?? "");
        public ICharSequence TitleCondensedFormatted => TitleFormatted;
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public bool HasSubMenu => SubMenu != null;
        public ISubMenu SubMenu { get; internal set; }
        public View ActionView { get; private set; }
        public Drawable Icon { get; private set; }
        public Intent Intent { get; private set; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetTitle(ICharSequence title) { Title = title?.ToString(); return this; }
        public IMenuItem SetTitle(int title) { Title = _context.GetString(title); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = new Drawable { ResourceId = iconRes }; return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public IMenuItem SetActionView(int resId) { ActionView = LayoutInflater.From(_context).Inflate(resId, null); return this; }
        /// <summary>
        /// The flags are ignored here, while Android records them to decide whether the item shows
        /// in the action bar.
        /// </summary>
        public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum) => this;
        public void SetShowAsAction(ShowAsAction actionEnum) { }
        public IMenuItem SetIntent(Intent intent) { Intent = intent; return this; }
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener l) { ClickListener = l; return this; }
        /// <summary>
        /// Both always return true without changing anything, whereas Android expands or collapses
        /// the item's action view and returns false when it cannot.
        /// </summary>
        public bool ExpandActionView() => true;
        public bool CollapseActionView() => true;
        public override string ToString() => Title;
    }

    public class HostMenu : Java.Lang.Object, IMenu
    {
        protected readonly Context HostContext;
        internal readonly List<HostMenuItem> Items = new List<HostMenuItem>();
        internal HostMenu(Context context) { HostContext = context; }

        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(ICharSequence title) => Add(0, 0, 0, title?.ToString());
        public IMenuItem Add(int titleRes) => Add(0, 0, 0, HostContext.GetString(titleRes));
        public IMenuItem Add(int groupId, int itemId, int order, ICharSequence title) => Add(groupId, itemId, order, title?.ToString());
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var i = new HostMenuItem(HostContext, groupId, itemId, order, title);
            // Items stay in the order they were added and Order is only stored, whereas Android
            // places each new item by its order value.
            Items.Add(i);
            return i;
        }
        public ISubMenu AddSubMenu(string title) => AddSubMenu(0, 0, 0, title);
        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = (HostMenuItem)Add(groupId, itemId, order, title);
            var sub = new HostSubMenu(HostContext, item);
            item.SubMenu = sub;
            return sub;
        }
        public IMenuItem FindItem(int id)
        {
            foreach (var i in Items)
            {
                if (i.ItemId == id) return i;
                var s = i.SubMenu?.FindItem(id);
                if (s != null) return s;
            }
            return null;
        }
        public IMenuItem GetItem(int index) => Items[index];
        public int Size() => Items.Count;
        public bool HasVisibleItems => Items.Any(i => i.IsVisible);
        public void Clear() => Items.Clear();
        /// <summary>
        /// Every item with the id is removed, while Android removes only the first match.
        /// </summary>
        public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);
        public void RemoveGroup(int groupId) => Items.RemoveAll(i => i.GroupId == groupId);
        public void SetGroupVisible(int group, bool visible) { foreach (var i in Items.Where(i => i.GroupId == group)) i.SetVisible(visible); }
        public void SetGroupEnabled(int group, bool enabled) { foreach (var i in Items.Where(i => i.GroupId == group)) i.SetEnabled(enabled); }
        /// <summary>
        /// The exclusive flag is ignored, while in Android it makes the group's checkable items act
        /// as radio buttons.
        /// </summary>
        public void SetGroupCheckable(int group, bool checkable, bool exclusive) { foreach (var i in Items.Where(i => i.GroupId == group)) i.SetCheckable(checkable); }
        public void Close() { }

        /// <summary>All items, submenus included, in order.</summary>
        internal IEnumerable<HostMenuItem> All() => Items.SelectMany(i => new[] { i }.Concat(i.SubMenu is HostMenu m ? m.All() : Enumerable.Empty<HostMenuItem>()));
    }

    public class HostSubMenu : HostMenu, ISubMenu
    {
        internal HostSubMenu(Context context, IMenuItem item) : base(context) { Item = item; }
        public IMenuItem Item { get; }
        /// <summary>
        /// Header title and icon are dropped in this stub, unlike Android, which shows them at the
        /// top of the opened submenu.
        /// </summary>
        public ISubMenu SetHeaderTitle(string title) => this;
        public ISubMenu SetIcon(int iconRes) => this;
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context _context;
        public MenuInflater(Context context) { _context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var root = HostResources.LoadXml("Menu", menuRes);
            Fill(root, menu, 0);
        }

        void Fill(XElement e, IMenu menu, int group)
        {
            foreach (var c in e.Elements())
            {
                var a = new LayoutAttributes(c);
                switch (c.Name.LocalName)
                {
                    case "group":
                        // A group passes on only its id, and attributes such as checkableBehavior,
                        // visible or enabled on the group element are not read, unlike Android's
                        // MenuInflater.
                        Fill(c, menu, a.Get("id") is string g ? HostResources.RefValue(g) : 0);
                        break;
                    case "item":
                        var id = a.Get("id") is string s ? HostResources.RefValue(s) : 0;
                        var sub = c.Elements().FirstOrDefault(x => x.Name.LocalName == "menu");
                        var order = a.GetAttributeIntValue(null, "orderInCategory", 0);
                        IMenuItem item;
                        if (sub != null) { var sm = menu.AddSubMenu(group, id, order, a.Text("title")); Fill(sub, sm, 0); item = sm.Item; }
                        else item = menu.Add(group, id, order, a.Text("title"));
                        // Item attributes such as showAsAction, titleCondensed and
                        // alphabeticShortcut are not read, though Android's MenuInflater applies
                        // them.
                        if (a.Get("visible") == "false") item.SetVisible(false);
                        if (a.Get("enabled") == "false") item.SetEnabled(false);
                        if (a.Get("checkable") == "true") item.SetCheckable(true);
                        if (a.Get("checked") == "true") item.SetChecked(true);
                        if (a.Get("icon") is string icon) item.SetIcon(HostResources.RefValue(icon));
                        if (a.Get("actionLayout") is string layout) item.SetActionView(HostResources.RefValue(layout));
                        else if (a.Get("actionViewClass") is string cls)
                        {
                            var t = LayoutInflater.ViewType(cls);
                            if (t != null) item.SetActionView((View)Activator.CreateInstance(t, _context));
                        }
                        break;
                }
            }
        }
    }
}

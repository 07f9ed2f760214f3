using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

using IXRIVAN.DAL;
using IXRIVAN.Interfaces;

using Com.Bumptech.Glide;

namespace IXRIVAN.Adapters
{
    /// <summary>
    /// Product-Groups Search RecyclerView Adapter.
    /// </summary>
    class ProductGroupsDrawerAdapter : RecyclerView.Adapter
    {
        
        private Activity context;
        private List<ClsPrdGroup> list;
        private int parentCount; // indicates the numbers of parents' count. the parent GroupName TextViews have to be indented by one level
        private Android.Support.V7.Widget.RecyclerView recycler;

        // the ID of the parent PrdGroup (it will play the role of parent for this adapter's recyclerview)
        private int parentGroupID;


        /// <summary>
        /// Constructor.
        /// </summary>
        public ProductGroupsDrawerAdapter(Activity context, IEnumerable<ClsPrdGroup> list, Android.Support.V7.Widget.RecyclerView recycler, int parentGroupID)
        {
            this.list = list.ToList() ?? throw new ArgumentNullException(nameof(list));
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.recycler = recycler;
            this.parentGroupID = parentGroupID;


            // get root PrdGroups in the case of fresh initialization
            if (this.list.Count == 0)
            {
                // With no items given, the set is filled from the cache with the children of
                // parentGroupID (the root groups for 0). This branch leaves parentCount untouched,
                // so the parent rows depend on its current value.
                this.list.AddRange(Cache.ProductGroups.Where(x => x.ParentId == parentGroupID));
            }
            // else set the indent view level for this set
            else
            {
                // in the case of fresh initialization of the adapter (load), do not change
                // a pre-specified item set, because instead of the indent level, the call represents
                // a recovery of the item set from a state after a configuration change
                SetParentLevelCount();
            }


            // Items are sorted by name only after the parent count has been taken from the
            // unsorted first item.
            this.list = this.list.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Returns the amount of items in this adapter.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (parentCount > 0)
                {
                    // Parent rows come first, then the items. For example, 2 parents and 5 items
                    // give 7 rows.
                    return list.Count + parentCount;
                }

                return list.Count;
            }
        }


        /// <summary>
        /// Returns the amount of item types in this adapter.
        /// </summary>
        public int ItemViewTypeCount
        {
            get
            {
                // Type 0 is used for items, and types 1 to parentCount for parent rows. For
                // example, parentCount 2 gives 3 types.
                return parentCount + 1;
            }
        }



        /// <summary>
        /// Almighty parent button handler.
        /// </summary>
        void AlmightyParent_Click(object sender, EventArgs e)
        {
            // The position is read when the click happens, not when the row is bound. This keeps a
            // single handler per view correct after the view is recycled.
            int index = recycler.GetChildAdapterPosition((View)sender);
            int type = GetItemViewType(index);

            // The context must implement IProductActivityHasGroup, or this cast throws
            // InvalidCastException.
            IProductActivityHasGroup Callback = (IProductActivityHasGroup)context;

            // user clicked an item inside the item set and not the almighty parent
            if (type == 0)
            {
                // Parent rows come before the items, so the item index is shifted back by
                // parentCount. For example, position 3 with 2 parents gives list[1].
                Callback.GroupItemClickedDown(list[index - parentCount]);
                return;
            }

            // clicked the button with the highest parent count;
            // now inquire the next lowest item
            ClsPrdGroup next = list[0];
            // The walk goes up ItemViewTypeCount - type steps from list[0]. For example, with
            // parentCount 2, type 2 goes up 1 step and type 1 goes up 2 steps.
            for (int i = 0; i < ItemViewTypeCount - type; i++)
            {
                next = next.GetParent();
            }

            // notify parent fragment
            Callback.GroupItemClickedUp(next);
        }



        /// <summary>
        /// This method updates the current item-set of this adapter with the specified list.
        /// Furthermore, it updates the parent-id of this adapter for queries to the model.
        /// </summary>
        public void ChangeItemSet(List<ClsPrdGroup> list, int parentId)
        {
            this.list = list.ToList() ?? throw new ArgumentNullException(nameof(list));
            this.parentGroupID = parentId;

            // get root PrdGroups in the case of fresh initialization
            if (this.list.Count == 0)
            {
                // With no items given, the set is filled from the cache with the children of
                // parentId (the root groups for 0).
                parentCount = 0;
                this.list.AddRange(Cache.ProductGroups.Where(x => x.ParentId == parentGroupID));
            }
            // else set the indent view level for this set
            else
            {
                // in the case of fresh initialization of the adapter (load), do not change
                // a pre-specified item set, because instead of the indent level, the call represents
                // a recovery of the item set from a state after a configuration change
                SetParentLevelCount();
            }

            this.list = this.list.OrderBy(x => x.Name).ToList();
            // The whole set may change, including the number of parent rows, so every row is
            // rebound.
            NotifyDataSetChanged();
        }

            

        /// <summary>
        /// This method indicates different ViewHolder layouts (parentLevel TextViews are indented).
        /// </summary>
        public override int GetItemViewType(int position)   
        {
            // Row positions map to types as follows: positions 0 to parentCount-1 get types 1 to
            // parentCount, and later positions get 0. For example, with parentCount 2, position 0
            // gives type 1, position 1 gives type 2, and position 2 or later gives type 0.
            if (parentCount > 0 && position < parentCount)
            {
                return 1 + position;
            }
            else if (parentCount > 0 )
            {
                return 0;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Bind data to Drawer ViewHolder.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            GroupDrawerViewHolder drawerHolder = holder as GroupDrawerViewHolder;
            float newPadding;

            int itemType = GetItemViewType(position);

            // the indent padding will be the lowest item. Other buttons should look like a
            // parent with reference on the lowest element in this item list

            // this is the lowest element
            if (itemType == 0)
            {
                // For an item row, the list index is the row position minus parentCount.
                drawerHolder.GroupName.Text = list[position - parentCount].Name;

                // The 20dp indent per parent level is converted to pixels for this screen density.
                // For example, 2 parents give 40dp added to the current left padding.
                newPadding = drawerHolder.GroupContainer.PaddingLeft + parentCount
                    * TypedValue.ApplyDimension(ComplexUnitType.Dip, 20f, context.Resources.DisplayMetrics);

                drawerHolder.GroupContainer.SetPadding(drawerHolder.GroupContainer.PaddingLeft, drawerHolder.GroupContainer.PaddingTop,
                (int)newPadding, drawerHolder.GroupContainer.PaddingBottom);

                // set forward arrow
                if (list[position - parentCount].HasChildren)
                {
                    // Visibility is set in both branches because recycled holders keep the state
                    // from their last bind.
                    drawerHolder.Icon.Visibility = ViewStates.Visible;
                    
                    Glide.With(context).Load(Resource.Drawable.ic_navigate_down).Into(drawerHolder.Icon);
                    drawerHolder.Icon.SetColorFilter(new Color(ContextCompat.GetColor(context, Resource.Color.button_color)));
                }
                else
                {
                    drawerHolder.Icon.Visibility = ViewStates.Gone;
                }

                // set image and respect placeholder in XML
                if (!string.IsNullOrEmpty(list[position - parentCount].WebImage))
                {
                    // Visibility is set in both branches because recycled holders keep the state
                    // from their last bind.
                    drawerHolder.GroupImage.Visibility = ViewStates.Visible;
                  
                    Glide.With(context).Load(list[position - parentCount].WebImage).Into(drawerHolder.GroupImage);
                }
                else
                {
                    drawerHolder.GroupImage.Visibility = ViewStates.Gone;
                }
            }
            // apply indentation for other buttons and prepare them as special buttons
            else
            {
                // get item by reversing parent hierarchy level; because GetItemViewType returns a value between 1 and the present amount of the different parents
                ClsPrdGroup item = list[0];
                // Parent rows are resolved by walking ItemViewTypeCount - itemType steps up from list[0].
                for (int i = 0; i < ItemViewTypeCount - itemType; i++)
                {
                    item = item.GetParent();
                }

                // value of parents begins at 1, so add padding only for child-value-1 times
                newPadding = drawerHolder.GroupContainer.PaddingLeft + (itemType - 1)
                    * TypedValue.ApplyDimension(ComplexUnitType.Dip, 20f, context.Resources.DisplayMetrics);

                drawerHolder.GroupContainer.SetPadding(drawerHolder.GroupContainer.PaddingLeft, drawerHolder.GroupContainer.PaddingTop,
                (int)newPadding, drawerHolder.GroupContainer.PaddingBottom);
    
                // set name
                drawerHolder.GroupName.Text = item.Name;

                // forward arrow pointing up
                if (itemType == ItemViewTypeCount - 1)
                {
                    drawerHolder.Icon.Visibility = ViewStates.Visible;
                    drawerHolder.Icon.SetImageResource(Resource.Drawable.ic_action_navigation_arrow_back);

                    drawerHolder.Icon.SetColorFilter(new Color(ContextCompat.GetColor(context, Resource.Color.button_color)));
                }
                else
                {
                    drawerHolder.Icon.Visibility = ViewStates.Gone;
                }

                // no image for top level and other above
                drawerHolder.GroupImage.Visibility = ViewStates.Gone;
            }
        }



        /// <summary>
        /// Create Drawer ViewHolder.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.single_drawer_item, parent, false);

            // add click event for the almighty parent button
            itemView.FindViewById<LinearLayout>(Resource.Id.Group_drawer_almighty_parent).Click += AlmightyParent_Click;
           

            return new GroupDrawerViewHolder(itemView);
        }



        /// <summary>
        /// Updates the level of parents for the drawer item list.
        /// </summary>
        private void SetParentLevelCount()
        {
            // The count is taken from the first item only. Callers must pass a non-empty list.
            ClsPrdGroup temp = list[0];
            parentCount = 0;

            // Each step up adds one level until a group with ParentId 0 is reached.
            while (temp.ParentId != 0)
            {
                this.parentCount++;
                temp = temp.GetParent();

                // do not update
                if (temp == null)
                {
                    // If a parent cannot be resolved, the last increment is undone and counting
                    // stops. The count then covers only the parents that were found. For example,
                    // if the second lookup returns null, the count stays at 1.
                    this.parentCount--;
                    return;
                }
            }
        }



        /// <summary>
        /// ViewHolder for the ProductGroupsActivity's drawer layout.
        /// </summary>
        class GroupDrawerViewHolder : RecyclerView.ViewHolder
        {
            public GroupDrawerViewHolder(View itemView) : base(itemView)
            {
                Icon = base.ItemView.FindViewById<ImageView>(Resource.Id.Group_drawer_icon);
                GroupName = base.ItemView.FindViewById<TextView>(Resource.Id.Group_drawer_name);
                // This is the same view that OnCreateViewHolder hooks the click handler to.
                AlmightyParent = itemView.FindViewById<LinearLayout>(Resource.Id.Group_drawer_almighty_parent);
                GroupImage = base.ItemView.FindViewById<ImageView>(Resource.Id.Group_drawer_image);
                GroupContainer = base.ItemView.FindViewById<LinearLayout>(Resource.Id.Group_drawer_container);
            }

            public ImageView Icon { get; set; }
            public TextView GroupName { get; set; }
            public LinearLayout AlmightyParent { get; set; }
            public ImageView GroupImage { get; set; }
            public LinearLayout GroupContainer { get; set; }
        }
    }
}

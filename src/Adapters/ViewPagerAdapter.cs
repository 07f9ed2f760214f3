/*
 * Holds fragments and their tab titles in two parallel lists for a FragmentPagerAdapter, serving
 * each page and its title by position.
 */
using System.Collections.Generic;

using Android.Support.V4.App;
using Java.Lang;

namespace IXRIVAN.Adapters
{
    internal class ViewPagerAdapter : FragmentPagerAdapter
    {
        private List<Android.Support.V4.App.Fragment> fragmentList = new List<Android.Support.V4.App.Fragment>();
        private List<string> titleList = new List<string>();

        public ViewPagerAdapter(FragmentManager fm) : base(fm) { }

        public override int Count => fragmentList.Count;

        /// <summary>
        /// Adds the fragment and its title together, so the same index holds both.
        /// </summary>
        public void AddFragment(Android.Support.V4.App.Fragment fragment, string title)
        {
            fragmentList.Add(fragment);
            titleList.Add(title);
        }

        public override Android.Support.V4.App.Fragment GetItem(int position){
            return fragmentList[position];
        }

        /// <summary>
        /// Wraps the stored title in a Java string, as the pager expects.
        /// </summary>
        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return new String(titleList[position]);
        }
    }
}

/*
 * Holds one menu entry: a title, an icon source, nested sub-menu items and an expandable flag.
 */
using System;
using System.Collections.Generic;

namespace FenviLix
{
	public class MenuCategory
	{
		public String Title
		{
			get;
			set;
		}

		public String IconSource
		{
			get;
			set;
		}

		/// <summary>
		/// There is no constructor, so this list stays null until it is assigned.
		/// </summary>
		public List<SubMenuItem> SubMenus
		{
			get;
			set;
		}

		public Boolean IsExpandable
		{
			get;
			set;
		}
	}
}

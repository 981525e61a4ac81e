/*
 * Models a wizard as a context string plus an ordered list of pages, where each page can hold
 * child pages. Pages are added to a Wizard in order and found again by their panel id. Child pages
 * sit in each page's own list and are not searched by the lookup.
 */
using System;
using System.Collections.Generic;

namespace UIMessagesLibrary
{
    [Serializable]
	public class CommonObjects
	{
        #region Wizzard
        [Serializable]
		public class Wizard
		{
			private readonly List<WizardPage> list = new List<WizardPage>();

			public Wizard(string context)
			{
				this.Context = context;
			}

			public string Context { get; private set; }

			public IList<WizardPage> Pages
			{
				get
				{
					return this.list;
				}
			}

			public void AddPage(WizardPage page)
			{
				this.list.Add(page);
			}

			/// <summary>
			/// Returns the first top-level page whose PagePanelId equals parentPanelId under
			/// ordinal, case-sensitive comparison, or null when none matches; Child lists are not
			/// searched.
			/// </summary>
			public WizardPage GetPage(string parentPanelId)
			{
				foreach (WizardPage page in this.list)
				{
					if (page.PagePanelId.Equals(parentPanelId))
					{
						return page;
					}
				}

				return null;
			}
		}

		[Serializable]
		public class WizardPage
		{			
			public WizardPage(string id, string pagePanelId, bool hasAdvancePage, bool hasMultipleAdvancePage)
			{
				this.Id = id;
				this.PagePanelId = pagePanelId;
				this.HasAdvancePage = hasAdvancePage;
				this.HasMultipleAdvancePage = hasMultipleAdvancePage;				
			}

			public string PagePanelId { get; private set; }

			public bool HasAdvancePage { get; private set; }

			public bool HasMultipleAdvancePage { get; private set; }

			public string Id { get; private set; }

            public List<WizardPage> Child = new List<WizardPage>();

			public void AddChild(string id, string page)
			{
				this.Child.Add(new WizardPage(id, page, false, false));
			}
        }
        #endregion
    }
}

/*
 * Wraps one tab page of an owner: it builds the TabPage around a referenced panel container and
 * keeps the caption and icon in step with two parameter attributes. The constructor reads both
 * attributes once and subscribes to their ValueChanged events and to the page's ParentChanged
 * event. Release undoes those subscriptions and drops the icon from the shared image list. Image
 * handling goes through ITools, which TabsPanel implements over its image list. OnTitleChanged
 * signals a caption or parent change, and CompareTo orders descriptors by tab order for sorting.
 */
using ParametersManager.Valorizations.Attributes;
using GUILibraryInterfaces.BaseClassContainer;
using System;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        public class TabDescriptor : IComparable<TabDescriptor>
        {
            /// <summary>
            /// Lets the descriptor register and drop images by key without holding the image list;
            /// imageId is the key later stored in the page's ImageKey.
            /// </summary>
            public interface ITools
            {
                void AddImage(string imageId, string relativeFilePath);

                void RemoveImage(string imageId);
            }

            private const string _ImageIdSeparator = "|";
            private readonly ITools tools;
            private readonly TabPageOwnerData owner;
            private readonly string id;
            private readonly IAttribute titleAttribute;
            private readonly IAttribute bitmapAttribute;
            private readonly ReferencedPanelContainer userPanel;
            private readonly TabPage tabPage;
            /// <summary>
            /// True while the page is in the tab control or waiting to be added once the control is
            /// ready. TabsPanel sets it when adding and clears it when removing.
            /// </summary>
            private bool isUsed;
            /// <summary>
            /// A value of -1 means no position is requested. Any other value is an index where the
            /// page is inserted if it lies within the tab control's current page count.
            /// </summary>
            private int tabOrder;

            public event OnTitleChangedDelegate OnTitleChanged;

            public TabDescriptor(TabPageOwnerData myOwner, string myId, IAttribute myTitleAttribute, IAttribute myBitmapAttribute, ReferencedPanelContainer myPanel, ITools myTools, int tabOder, bool visible, string helpContext)
            {
                owner = myOwner;
                id = myId;
                titleAttribute = myTitleAttribute;
                bitmapAttribute = myBitmapAttribute;
                userPanel = myPanel;
                tools = myTools;
                tabOrder = tabOder;
                Visbile = visible;
                HelpContext = helpContext;

                tabPage = new TabPage();
                // The help context is also stored in the page's Tag, so it can be reached from the
                // TabPage alone.
                tabPage.Tag = helpContext;
                tabPage.UseVisualStyleBackColor = true;
                userPanel.Dock = DockStyle.Fill;
                tabPage.Controls.Add(userPanel);

                // Runs before any subscription, so OnTitleChanged has no listener yet and only the
                // caption and icon get set.
                UpdateTitle();
                UpdateBitmap();

                // titleAttribute must not be null, since it is dereferenced here and in
                // UpdateTitle. A null bitmap attribute is allowed and means the tab has no icon.
                titleAttribute.ValueChanged += TitleValueChanged;
                tabPage.ParentChanged += TabPageParentChanged;
                if (bitmapAttribute != null)
                {
                    bitmapAttribute.ValueChanged += BitmapValueChanged;
                }
            }

            public void Release()
            {
                // Drops the image before unsubscribing, using the key last stored in ImageKey.
                // RemoveImage ignores a key that is not in the list.
                if (bitmapAttribute != null)
                {
                    tools.RemoveImage(tabPage.ImageKey);
                }

                titleAttribute.ValueChanged -= TitleValueChanged;
                tabPage.ParentChanged -= TabPageParentChanged;
                if (bitmapAttribute != null)
                {
                    bitmapAttribute.ValueChanged -= BitmapValueChanged;
                }
            }

            public ReferencedPanelContainer ReferencedPanelContainer => userPanel;

            private void UpdateTitle()
            {
                tabPage.Text = titleAttribute.AsString();

                if (OnTitleChanged != null)
                {
                    OnTitleChanged();
                }
            }

            private void UpdateBitmap()
            {
                if (bitmapAttribute != null)
                {
                    // Compute the image id from owner id of tab page
                    // tab raw id, and id of bitmap attribute
                    string imageId = owner.Id + _ImageIdSeparator + id + _ImageIdSeparator + bitmapAttribute.Id;
                    // For example, owner "DevA", tab "Main" and attribute id "Icon" give the key
                    // "DevA|Main|Icon". The attribute's string value is the image path, which
                    // AddImage resolves through the kernel's data path lookup.
                    string bitmapFilePath = bitmapAttribute.AsString();
                    if (!string.IsNullOrEmpty(bitmapFilePath))
                    {
                        // AddImage replaces any image already stored under the same key and skips
                        // a file that does not exist, but ImageKey is set in either case.
                        tools.AddImage(imageId, bitmapFilePath);
                        tabPage.ImageKey = imageId;
                    }
                    else
                    {
                        // An empty path removes the previously shown image, so clearing the
                        // attribute value clears the icon.
                        if (!string.IsNullOrEmpty(tabPage.ImageKey))
                        {
                            tools.RemoveImage(tabPage.ImageKey);
                        }

                        tabPage.ImageKey = null;
                    }
                }
                else
                {
                    tabPage.ImageKey = null;
                }
            }

            public TabPage              MyTabPage       => tabPage;

            public string MyTitle => titleAttribute.AsString();

            public string               MyId            => id;

            public bool IsUsed
            {
                get
                {
                    return isUsed;
                }
                set
                {
                    isUsed = value;
                }
            }

            public string               MyBitmapAttribute       => bitmapAttribute.AsString();

            public TabPageOwnerData     MyOwner         => owner;

            public int                  MyTabOrder      { get => tabOrder; set => tabOrder = value; }

            public bool                 Visbile         { get; set; }

            public string               HelpContext     { get; set; }

            private void TitleValueChanged(object sender, IAttribute attribute)
            {
                UpdateTitle();
            }

            private void BitmapValueChanged(object sender, IAttribute attribute)
            {
                UpdateBitmap();
            }

            /// <summary>
            /// Re-applies the icon and raises OnTitleChanged whenever the page is added to or
            /// removed from a tab control, so item widths are recomputed while TabsPanel listens.
            /// </summary>
            private void TabPageParentChanged(object sender, EventArgs eventArgs)
            {
                UpdateBitmap();

                if (OnTitleChanged != null)
                {
                    OnTitleChanged();
                }
            }

            public int CompareTo(TabDescriptor other)
            {
                // Sorts ascending by tab order, so descriptors with -1 come first; other must not
                // be null.
                return MyTabOrder.CompareTo(other.MyTabOrder);
            }
        }
    }
}

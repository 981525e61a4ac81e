using System.Windows.Forms;
using GUILibraryInterfaces.FunctionalPanel;

namespace GUILibrary.Panels
{
    /// <summary>
    /// Free-form area of child instruments. SetNextChildToDisplay prepares the next child
    /// (CurrentCachedChild); a click on the area drops it at the clicked point, and the close
    /// button of a child removes it through OnChildClose.
    /// </summary>
    public class DynamicPanel : FunctionalPanel
    {
        /// <summary>
        /// The child that the next click places, or null
        /// </summary>
        protected DynamicPanelChild CurrentCachedChild { get; set; }

        /// <summary>
        /// Prepares the child to display from the given context; to be overridden.
        /// </summary>
        public virtual void SetNextChildToDisplay(object context)
        {
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (CurrentCachedChild != null && e.Button == MouseButtons.Left)
            {
                DynamicPanelChild child = CurrentCachedChild;
                CurrentCachedChild = null;
                child.Location = e.Location;
                Controls.Add(child);
                child.BringToFront();
            }
        }

        /// <summary>
        /// Removes a child from the area
        /// </summary>
        protected virtual void OnChildClose(object child)
        {
            Control control = child as Control;
            if (control != null && Controls.Contains(control))
            {
                Controls.Remove(control);
                control.Dispose();
            }
        }

        internal void CloseChild(DynamicPanelChild child)
        {
            OnChildClose(child);
        }
    }
}

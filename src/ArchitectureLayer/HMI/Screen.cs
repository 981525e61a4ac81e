using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;


using ArchitectureLayer.Services;
using ArchitectureLayer.Properties;

namespace ArchitectureLayer.HMI
{
    [Serializable]
    [ToolboxItem(false)]
    public class Screen : KernelInterfaces.Architecture.ComControl, IDomainScreen, KernelInterfaces.Architecture.IScreen
    {
        #region Attributes

        volatile private bool isDisplayed;
        volatile private bool releaseIsRequired;
        volatile private uint locksCount;

        /// <summary>
        /// The owner of the screen.
        /// </summary>
        protected GraphicalService owner;

        private KernelInterfaces.Techno.IScreenContainer screenContainer;

        #endregion
 
        #region Constructors

        public Screen():
            base()
        {
        }

        public Screen(string text):
            base(text)
        {
        }

        public Screen(string text, int left, int top, int width, int height) :
            base(text, left, top, width, height)
        {
        }

        public Screen(System.Windows.Forms.Control parent, string text) :
            base(parent, text)
        {
        }

        /// <param name="parent">Le panel dans lequel on insère l'UserControl.</param>
        /// <param name="text">Le nom de l'UserControl.</param>
        public Screen(System.Windows.Forms.Control parent, string text, int left, int top, int width, int height)
            : base(parent, text, left, top, width, height)
        {
        }

        #endregion


        #region Associated interface methods

        /// <summary>
        /// Releasing the screen.
        /// </summary>
        public bool Releasing()
        {
            // Releases immediately when there are no locks. Otherwise the release is deferred
            // until DecreaseLocks runs with the count at zero.
            bool wasReleased = CanRelease();
            if (wasReleased)
                Release();
            else
                releaseIsRequired = true;

            return wasReleased;
        }

        #endregion Associated interface methods

        protected void IncreaseLocks()
        {
            // This is not atomic. volatile does not make ++ safe across threads.
            locksCount++;
        }

        protected void DecreaseLocks()
        {
            // The pending release runs as soon as the count reaches zero.
            if (locksCount > 0)
            {
                locksCount--;
            }
            if (locksCount == 0)
            {
                if (releaseIsRequired)
                {
                    Release();
                    if (screenContainer != null)
                    {
                        screenContainer.OnReadyToRelease();
                    }
                }
            }
        }

        private void Release()
        {
            // The layout is torn down before the owner is notified. Owner and container become
            // null afterward.
            releaseIsRequired = false;
            DestroyLayout(); //HACK: if user requested release on a user action stack (via mutex or pendinsgof) one of the IHM control of the userControl is being destroyed, the stack continue to execute until the end of
            //the user control. And an error will be raised. It is necessary to wait until the end of the stack before destroying the UserControl.
            if (owner != null)
                owner.ScreenReleased(this);
            screenContainer = null;
            owner = null;
        }

        private bool CanRelease()
        {
            bool wasReleased;
            // Only this read is locked. IncreaseLocks and DecreaseLocks do not take the same lock.
            lock (this)
                wasReleased = locksCount < 1;

            return wasReleased;
        }

        public void Display(KernelInterfaces.Techno.IScreenContainer container, string context)
        {
            isDisplayed = true;
            this.screenContainer = container;
            BuildLayout(context);
        }


        public void SetPresenterProperty(string type, string propertyName, string propertyValue)
        {

        }

        #region Virtual methods

        protected virtual void BuildLayout(string context)
        {

        }

        protected virtual void DestroyLayout()
        {

        }

        protected virtual void StopAllActions()
        {

        }
        #endregion

        #region IScreen members

        // (For internal use)
        public virtual void Initialize(GraphicalService graphicalService)
        {
            owner = graphicalService;
        }

        // (For internal use)
        public void Unload()
        {
            StopAllActions();

            if (isDisplayed && screenContainer != null)
            {
                // A displayed screen is released through its container when it has one.
                screenContainer.RequestToReleaseScreen();
            }
            else
            {
                Releasing();
            }
        }

        // (For internal use)
        public virtual void Removing()
        {
        }

        #endregion
    }
}

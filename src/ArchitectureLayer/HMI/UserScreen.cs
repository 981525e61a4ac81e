using System;
using System.ComponentModel;
using System.Windows.Forms;
using ArchitectureLayer.Services;

namespace ArchitectureLayer.HMI
{
    /// <summary>
    /// Use to view the HMI screen. This class allows the ScreenManager to have a common interface to all codegen
    /// HMI classes. The UserControl is the parent class to allow easy editing in the interface editor and for simple
    /// inclusion in the basic test project.
    /// </summary>
    [ToolboxItem(false)]
    public class UserScreen : UserControl, IDomainScreen, KernelInterfaces.Architecture.IScreen
    {
        public UserScreen()
        {
        }

        /// <summary>
        /// Delegate used to invoke handlers onLayout methods (for animation purpose for example).
        /// </summary>
        public delegate void OnLayoutDelegate(LayoutEventArgs e);

        /// <summary>
        /// Indicates whether the screen have been displayed or not.
        /// This member is defined as volatile in order to avoid optimization and ensure runtime reliability.
        /// </summary>
        private volatile bool isDisplayed;

        /// <summary>
        /// Indicates whether the screen has been released at least one time or not.
        /// This member is defined as volatile in order to avoid optimization and ensure runtime reliability.
        /// </summary>
        private volatile bool releaseIsRequired;

        /// <summary>
        /// Indicates the number of locks which are applied on the screen.
        /// This member is defined as volatile in order to avoid optimization and ensure runtime reliability.
        /// </summary>
        private volatile uint locksCount;
        /// <summary>
        /// The reference to the graphical service which is the owner of the current user screen. 
        /// </summary>
        protected GraphicalService owner;
        /// <summary>
        /// The container of the current user screen.
        /// </summary>
        private KernelInterfaces.Techno.IScreenContainer screenContainer;

        private bool canBeClosed = true;
        private bool displayWarningBeforeClosing = false;

        /// <summary>
        /// Releases the screen if no lock is applied on it, otherwise records that a release is required.
        /// </summary>
        /// <returns>true if the screen has been released, false otherwise.</returns>
        public bool Releasing()
        {
            bool result = this.CanRelease();
            if (result)
            {
                result = this.Release();
            } // Test result == true
            else
            {
                this.releaseIsRequired = true;
            }
            return result;
        } // Method : Releasing()

        /// <summary>
        /// Increases locks count if such a method is called prior to another action on the screen. 
        /// </summary>
        protected void IncreaseLocks()
        {
            // ++ on a volatile field is not atomic, and this is not done under the lock that
            // CanRelease takes.
            this.locksCount++;
        }

        /// <summary>
        /// Decreases locks count and checks whether Release() can be processed or not if a release method is called.
        /// Will also invoke the OnReadyToRelease() handler of the screen container if release is required.
        /// </summary>
        protected void DecreaseLocks()
        {
            // A pending release runs once the count is zero, including on the call that brings
            // it from one to zero.
            if (this.locksCount > 0)
            {
                this.locksCount--;
            }
            if (this.locksCount == 0 && this.releaseIsRequired)
            {
                // release is required and no more locks are present, specify the screen container to release the screen
                this.Release();
                // if the container is not null, notify it that it can release the screen or the graphical service
                // which have display the screen
                if (this.screenContainer != null)
                {
                    // The container is notified even when Release returned false because the
                    // screen refused to close.
                    this.screenContainer.OnReadyToRelease();
                }
            }
        }

        /// <summary>
        /// Request to close the windows but check all that has been finished.
        /// </summary>
        /// <returns></returns>
        protected bool Release()
        {
            bool result = this.CanBeClosed;
            if (!result)
            {
                if (this.DisplayWarningBeforeClosing)
                {
                    MessageBox.Show(
                        ArchitectureLayer.Properties.Resources.CLOSURE_WARNING_MESSAGE,
                        ArchitectureLayer.Properties.Resources.CLOSURE_BOX_TITLE,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
                this.CanBeClosed = this.BeforeClosing();
            }
            if (this.CanBeClosed)
            {
                // After this the owner and container are cleared, so a later Release cannot notify
                // them again.
                this.DestroyLayout();

                if (this.owner != null)
                    this.owner.ScreenReleased(this);

                this.screenContainer = null;
                this.owner = null;
            }
            return this.CanBeClosed;
        }

        private bool CanRelease()
        {
            bool result;
            lock (this)
            {
                // locksCount is unsigned, so < 1 means exactly zero.
                result = this.locksCount < 1;
            }
            return result;
        }

        /// <summary>
        /// Display the screen for the first time ; should only be called from the appropriate screen container.
        /// </summary>
        /// <param name="container">The container which has required the first dipslay.</param>
        /// <param name="context">The context name which has been user to create the screen instance.</param>
        public void Display(KernelInterfaces.Techno.IScreenContainer container, string context)
        {
            // notifies the screen have been displayed for the first time
            this.isDisplayed = true;
            // records the container
            this.screenContainer = container;
            // requires the screen to build its graphical layout
            this.BuildLayout(context);
        }

        /// <summary>
        /// Used by the concret implementation to build all the panel internal layout when its needed
        /// to be build. Actually all debug screens are built directly on the generated code, and thus
        /// this method doesn't have any relevant use.
        /// </summary>
        /// <param name="context">The context that have been used to launch the graphical service.</param>
        protected virtual void BuildLayout(string context)
        {
        }

        /// <summary>
        /// Used by the concret implementation to destroy all the panel internal layout when its needed
        /// to be destroyed. Actually all debug screens are built directly on the generated code, and thus
        /// this method doesn't have any relevant use.
        /// </summary>
        protected virtual void DestroyLayout()
        {
        }

        protected virtual void StopAllActions()
        {
        }

        protected virtual bool CanBeClosed
        {
            get { return canBeClosed; }
            set { canBeClosed = value; }
        }

        protected virtual bool DisplayWarningBeforeClosing
        {
            get { return displayWarningBeforeClosing; }
            set { displayWarningBeforeClosing = value; }
        }

        protected virtual bool BeforeClosing()
        {
            return true;
        }

        #region IScreen Members

        /// <summary>
        /// This method allow as screen in to initialize themselves with the reference
        /// with the principal graphical service instance wich is used to display the current screen.
        /// </summary>
        public virtual void Initialize(GraphicalService graphicalService)
        {
            this.owner = graphicalService;
        }

        /// <summary>
        /// This method is call if we want to stop the current graphical service 
        /// wich controll the current screen
        /// </summary>
        public void Unload()
        {
            // stop all the async action on the screen
            this.StopAllActions();
            // if the screen has been already displayed by a screen container
            if (this.isDisplayed)
            {
                // A displayed screen is released by its container, not by the screen itself; a
                // displayed screen with no container is not released at all.
                if (this.screenContainer != null)
                {
                    // if a previous release method has been called and if the further release required
                    // has been processed, then instruct the owner / screen container to release the screen
                    this.screenContainer.RequestToReleaseScreen();
                }
            }
            else
            {
                // if a previous release method has been called and if the further release required
                // has been processed, then release the screen
                this.Releasing();
            }
        }

        /// <summary>
        /// This method allows the instanciation manager to configure the screen.
        /// </summary>
        /// <param name="type">Type of the configuration to apply, such as Resource for the resource manager.</param>
        /// <param name="propertyValue">The value of the configuration property.</param>
        /// <param name="propertyName">The property name to configure.</param>
        public virtual void SetPresenterProperty(string type, string propertyValue, string propertyName)
        {
        }

        /// <summary>
        /// this method is used when the screen is removed.
        /// </summary>
        public virtual void Removing()
        {
        }
        #endregion

        /// <summary>
        /// Overloads the default OnLayout method to allow the model generated by the framework generator to animate
        /// the container.
        /// </summary>
        /// <param name="e">The arguments for the onLayout method.</param>
        protected override void OnLayout(LayoutEventArgs e)
        {
            // When called from another thread, base.OnLayout is marshalled onto the UI thread;
            // Invoke blocks until it completes there.
            UserScreen.OnLayoutDelegate onLayoutDelegate = new UserScreen.OnLayoutDelegate(base.OnLayout);
            if(this.InvokeRequired)
            {
                // use the 'Invoke' method to call the user interface in a thread-safe manner
                Invoke(onLayoutDelegate, new object[]{e});
            }
            else
            {
                base.OnLayout(e);
            }
        }
    }
}

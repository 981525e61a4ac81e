/*
 * A component hidden from the designer toolbox that runs the given callback after base disposal,
 * passing true from Dispose and false from the finalizer.
 */
using System;
using System.ComponentModel;

namespace ScopeGUI
{
    [ToolboxItem( false )]
    public class Disposer : Component
    {
        private Action<bool> dispose_;
        public Disposer(Action<bool> disposeCallback)
        {
            this.dispose_ = disposeCallback;
        }
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
            this.dispose_(disposing);
        }
    }
}

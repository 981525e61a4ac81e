#pragma warning disable 1591

namespace GenericTopology
{
    partial class GenericTopologyPanel
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericTopologyPanel));
            this.SuspendLayout();
            // 
            // GenericTopologyPanel
            //
            this.Name = "GenericTopologyPanel";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion
    }
}

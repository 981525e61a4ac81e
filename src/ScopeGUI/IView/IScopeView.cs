namespace ScopeGUI.IView
{
    /// <summary>
    /// The main scope panel: it holds the widgets and hands them to the scope controller.
    /// </summary>
    public interface IScopeView
    {
        T GetWidget<T>(WidgetType widgetType) where T : class;

        ITraceView GetTraceWidget();

        int SettingPanelWidth { get; }

        void ReloadData();

        void ClearTraceHMI();

        void ScopeTypeChanged(ScopeType scopeType);

        void SelectSlowScope();

        void SelectFastScope();

        void OpenScopeConfiguration();

        void GetFftConfiguration();

        void SaveCopyTraceImage();

        void AddTraceComment();

        /// <summary>
        /// Shows the widget when the user hides it, and hides it when shown.
        /// </summary>
        void ToggleWidget(WidgetType widgetType);
    }
}

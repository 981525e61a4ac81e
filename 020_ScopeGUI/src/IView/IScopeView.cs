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
    }
}

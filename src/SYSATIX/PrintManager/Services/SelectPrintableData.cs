/*
 * Exposes the print selection screen as an asynchronous service. The owning brick passes in a
 * function provider during its Initializing step, and each run asks that provider to show the
 * PrintManagerScreen dialog with an empty argument array.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.FM.Architecture;

namespace SYSATIX.PrintManager.Services
{
  /// <summary>
  /// Runs the print selection dialog through the function provider set by SeFunctionsManager.
  /// </summary>
  public class SelectPrintableData : ArchitectureLayer.Services.AsynchronousService
  {
    #region Constants

    /// <summary>
    /// Passed to the base constructor as this service's function model id.
    /// </summary>
    public const string _FunctionModelId = "SelectPrintableData";
    public const string _ServiceId = "SelectPrintableData";
    /// <summary>
    /// Each SeFunctionsManager call replaces this, so OnRun uses the last provider given.
    /// </summary>
    private IFunctionsProvider functionsManager = null;


    #endregion

    

    #region Constructor

    public SelectPrintableData(IArchitectureElement serviceOwner)
      : base(_FunctionModelId, serviceOwner)
    {
      
    }
    public void SeFunctionsManager(IFunctionsProvider functionsManager)
    {
      this.functionsManager = functionsManager;
    }
    #endregion

    #region AsynchronousService Implementation

    /// <summary>
    /// Always returns true, so the arguments never stop a run.
    /// </summary>
    public override bool BeforeRun(params object[] arguments)
    {
      return true;
    }

    /// <summary>
    /// Returns an empty array whether or not the run was interrupted.
    /// </summary>
    public override object[] AfterRun(bool interupted, params object[] arguments)
    {
      return new object[] { };

    }


    protected override void OnRun(params object[] arguments)
    {
      // Throws NullReferenceException if SeFunctionsManager has not been called with a provider.
      functionsManager.DisplayComplexDialogBox("PrintManagerScreen", new object[] { });
    }

    #endregion
  }

}

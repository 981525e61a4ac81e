/*
 * Base signature for the Set operation on two operands. SupportsSignature checks the name and
 * argument count, then calls the virtual CheckArguments, which subclasses override to accept other
 * type pairs. ExecuteSet performs the assignment and may be overridden too.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Operations
{
  internal partial class SetOperationSignature : OperationSignatureBase<SetOperation>
	{
    #region Constants
    internal const String _SetOperationName = "Set";
    #endregion // Constants

    #region Constructors

    /// <summary>
    /// Assignment of a value of a type to an attribute of the same type.
    /// </summary>
    public SetOperationSignature( IDataType operandsType )
      : this( operandsType, operandsType )
    {
    }

    public SetOperationSignature( IDataType firstOperandType, IDataType secundOperandType )
      : base( _SetOperationName, firstOperandType, secundOperandType )
    {
    }

    #endregion

    #region Methods

    public override bool SupportsSignature( OperationSignature signature )
    {
      // Each test runs only when the previous one passed. A request with another name fails before
      // its arguments are read, and the count must equal Operation.TwoArguments before
      // Arguments[0] and [1] are indexed.
      bool result = name.Equals( signature.Name );
      if( result )
      {
        result = arguments.Count == signature.Arguments.Count;
      }
      if( result )
      {
        result = arguments.Count == Operation.TwoArguments;
      }
      if( result )
      {
        IDataType argument1 = signature.Arguments[0];
        IDataType argument2 = signature.Arguments[1];

        result = CheckArguments(argument1, argument2);
      }

      return result;
    }

    public virtual bool CheckArguments(IDataType argument1, IDataType argument2)
    {
      // Default rule: both argument ids are equal and the first declared operand type supports the
      // first argument. Two arguments sharing an id still fail if this signature's type does not
      // support them.
      var result = argument1.Id.Equals(argument2.Id);
      if (result)
      {
        result = arguments[0].SupportsType(argument1);
      }
      return result;
    }

    public virtual void ExecuteSet(IAttribute firstOperand, IAttribute secondOperand)
    {
      // Assigns the source's object value, with a null sender.
      firstOperand.ChangeFrom(null, secondOperand.AsObject());
    }
    #endregion
	}
}

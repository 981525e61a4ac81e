/*
 * Removes an item from a typed list attribute. The operation holds one signature for each
 * supported pair of list type and item type: Int16, Int32, UInt16, UInt32 and string. Execute
 * compares the data type ids of the two operands with each signature in array order and hands both
 * operands to the first match. That signature's generic ExecuteOperation casts the list to
 * ListTemplateAttribute of the element type and removes the item's value. Null or unmatched
 * operands raise OperandsNotValidException, and the result is always null.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.List
{
  internal sealed class RemoveItemFromListOperation : Operation
  {
    /// <summary>
    /// In each entry the generic arguments must agree with the two types passed in, because
    /// ExecuteOperation casts the operands to ListTemplateAttribute&lt;BaseType&gt; and
    /// AttributeType.
    /// </summary>
    internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[]
      {
        new RemoveItemFromListOperationSignature<short,Int16Attribute>(ListTypeFactory._ListOfInt16Type, Int16TypeFactory._Int16Type),
        new RemoveItemFromListOperationSignature<int,Int32Attribute>(ListTypeFactory._ListOfInt32Type, Int32TypeFactory._Int32Type),
        new RemoveItemFromListOperationSignature<ushort,UInt16Attribute>(ListTypeFactory._ListOfUInt16Type, UInt16TypeFactory._UInt16Type),
        new RemoveItemFromListOperationSignature<uint,UInt32Attribute>(ListTypeFactory._ListOfUInt32Type, UInt32TypeFactory._UInt32Type),
        new RemoveItemFromListOperationSignature<string,StringAttribute>(ListTypeFactory._ListOfStringsType, StringTypeFactory._StringType)
      };

    public const string _OperationName = "RemoveFromList";

    public RemoveItemFromListOperation()
      : base( s_OperationSignatureBaseArray )
    {
    }

    public override IAttribute Execute( params IAttribute[] operands )
    {
      var operationSucceeded = false;

      // Only the first two operands are read; an array with fewer than two elements throws
      // IndexOutOfRangeException before this check.
      if ( operands[ 0 ] == null || operands[ 1 ] == null )
      {
        throw new OperandsNotValidException();
      }

      var leftDataType = operands[ 0 ].DataType;
      var rightDataType = operands[ 1 ].DataType;

      // Matching is by type id, so the first signature whose list id and item id both equal those
      // of the operands wins.
      foreach ( RemoveItemFromListOperationSignature removeItemFromListOperationSignature in operationSignatures )
      {
        if ( leftDataType.Id.Equals( removeItemFromListOperationSignature.ListDataType.Id ) &&
             rightDataType.Id.Equals( removeItemFromListOperationSignature.ValueType.Id ) )
        {
          operationSucceeded = true;
          removeItemFromListOperationSignature.ExecuteOperation( operands[ 0 ],
                                                           operands[ 1 ] );
          break;
        }
      }

      if ( !operationSucceeded )
      {
        throw new OperandsNotValidException();
      }

      // The list operand is changed in place, so there is no result attribute to return.
      return null;
    }
  }

  /// <summary>
  /// The Class representing the operation signature for the remove-from-list operation
  /// </summary>
  internal abstract class RemoveItemFromListOperationSignature : OperationSignatureBase
  {
    private readonly IDataType listDataType;
    private readonly IDataType valueType;

    /// <summary>
    /// The list type and the item type also go to the base as the operand types, in that order.
    /// </summary>
    protected RemoveItemFromListOperationSignature( IDataType listDataType, IDataType valueType )
      : base( RemoveItemFromListOperation._OperationName, new IDataType[] { listDataType, valueType } )
    {
      this.listDataType = listDataType;
      this.valueType = valueType;
    }

    public IDataType ListDataType
    {
      get
      {
        return listDataType;
      }
    }

    public IDataType ValueType
    {
      get
      {
        return valueType;
      }
    }

    public abstract void ExecuteOperation( IAttribute listOperand, IAttribute itemOperand );

    public override Operation NewOperation()
    {
      return new RemoveItemFromListOperation();
    }
  }

  /// <summary>
  /// The Class representing the operation signature for the remove-from-list operation on a given item type
  /// </summary>
  /// <typeparam name="BaseType">the list item type</typeparam>
  internal sealed class RemoveItemFromListOperationSignature<BaseType, AttributeType> : RemoveItemFromListOperationSignature
    where AttributeType : Attribute
  {
    public RemoveItemFromListOperationSignature( IDataType listDataType, IDataType valueType )
      : base ( listDataType, valueType )
    {
    }

    public override void ExecuteOperation( IAttribute listOperand, IAttribute itemOperand )
    {
      var list = ( ListTemplateAttribute< BaseType > ) listOperand;
      var item = ( AttributeType ) itemOperand;

      // The item is boxed and then unboxed to BaseType. For example, an Int32Attribute holding 7
      // gives the int 7, which is removed from the ListTemplateAttribute<int>.
      list.Remove( ( BaseType )item.AsObject() );
    }
  }
}

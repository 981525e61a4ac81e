/*
 * Inserts an item at a given position into a typed list attribute. InsertIntoListOperation keeps a
 * fixed table of signatures. Execute compares the data type Ids of its three operands (list,
 * position, item) with each signature, then hands the operands to the matching signature's
 * ExecuteOperation. That method casts the operands to concrete attribute classes and calls Insert
 * on the list attribute. The abstract signature class stores the list and value types, and the
 * generic subclass supplies the element type and the attribute class used for the casts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Operations.List
{
	[SuppressMessage("Microsoft.Naming", "CA1708:IdentifiersShouldDifferByMoreThanCase", Scope = "type", Target = "ParametersManager.Operations.List.InsertIntoListOperation", MessageId = "InsertIntoList")]
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	sealed class InsertIntoListOperation : Operation
	{
		/// <summary>
		/// Every signature registers under this name, which differs from the class name.
		/// </summary>
		public const string _OperationName = "InsertToList";
		/// <summary>
		/// Execute reads the operands by these indexes, in the order list, position, item.
		/// </summary>
		private const int _OPERAND_0_POSITION = 0;
		private const int _OPERAND_1_POSITION = 1;
		private const int _OPERAND_2_POSITION = 2;
		/// <summary>
		/// Only these five list/item pairs can be inserted; each list type is paired with the
		/// attribute type whose AsObject yields its element type.
		/// </summary>
		internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[] {
            new InsertIntoListOperationSignature<short, Int16Attribute> (ListTypeFactory._ListOfInt16Type, Int16TypeFactory._Int16Type),
            new InsertIntoListOperationSignature<int, Int32Attribute> (ListTypeFactory._ListOfInt32Type, Int32TypeFactory._Int32Type),
            new InsertIntoListOperationSignature<ushort, UInt16Attribute> (ListTypeFactory._ListOfUInt16Type, UInt16TypeFactory._UInt16Type),
            new InsertIntoListOperationSignature<uint, UInt32Attribute> (ListTypeFactory._ListOfUInt32Type, UInt32TypeFactory._UInt32Type),
            new InsertIntoListOperationSignature<string, StringAttribute> (ListTypeFactory._ListOfStringsType, StringTypeFactory._StringType) };


		#region Constructors

		/// <summary>
		/// Every instance receives the same five-entry signature table, which the matching loop in
		/// Execute walks.
		/// </summary>
		public InsertIntoListOperation()
			: base(s_OperationSignatureBaseArray)
		{
		}

		#endregion

		/// <summary>
		/// The operands array must hold at least three entries; any entries after the third are not
		/// read.
		/// </summary>
		public override IAttribute Execute(params IAttribute[] operands)
		{
			// check operands
			IAttribute listOperand = operands[_OPERAND_0_POSITION];
			IAttribute positionOperand = operands[_OPERAND_1_POSITION];
			IAttribute itemToAddOperand = operands[_OPERAND_2_POSITION];


			// A null operand raises the same exception as a type mismatch further down.
			if (listOperand == null || positionOperand == null || itemToAddOperand == null)
			{
				throw new OperandsNotValidException();
			}
			// Matching compares data type Ids rather than object references. For example, a list
			// whose type Id equals that of ListOfInt32, paired with an Int32 item, selects the int
			// signature.
			IDataType operand0DataType = listOperand.DataType;
			IDataType operand1DataType = positionOperand.DataType;
			IDataType operand2DataType = itemToAddOperand.DataType;

			bool operationExecuted = false;

			foreach (InsertIntoListOperationSignature signature in operationSignatures)
			{
                // The position must always be an Int32 attribute whatever the list type, matching
                // the signature built in the base constructor.
                if (operand0DataType.Id.Equals(signature.ListDataType.Id)
					&& operand1DataType.Id.Equals(Int32TypeFactory._Int32Type.Id)
					&& operand2DataType.Id.Equals(signature.ValueType.Id))
				{
					operationExecuted = true;

					// The first matching signature does the work; later duplicates are never
					// reached.
					signature.ExecuteOperation(listOperand, positionOperand, itemToAddOperand);
					break;
				}
			}

			// For example, a list of Int16 with a String item matches none of the signatures and
			// ends here.
			if (!operationExecuted) { throw new OperandsNotValidException(); }

            // The insertion changes the list operand in place, so no result attribute is returned.
            return null;
		}
	}

	/// <summary>
	/// This non-generic base lets Execute loop over signatures without knowing their element type.
	/// </summary>
	internal abstract class InsertIntoListOperationSignature : OperationSignatureBase
	{
		#region Attributes

		private readonly IDataType listDataType;
		private readonly IDataType valueType;

		#endregion

		#region Constructors

		/// <summary>
		/// The position type is fixed to Int32 here, so each signature is registered as list,
		/// Int32, value in that order.
		/// </summary>
		protected InsertIntoListOperationSignature(IDataType listDataType, IDataType valueType)
			: base(InsertIntoListOperation._OperationName, listDataType, Int32TypeFactory._Int32Type, valueType)
		{
			this.listDataType = listDataType;
			this.valueType = valueType;

		}

		#endregion

		#region Properties

		public IDataType ListDataType
		{
			get { return listDataType; }
		}

		public IDataType ValueType
		{
			get { return valueType; }
		}

		#endregion

		#region Methods
		/// <summary>
		/// The new operation carries the full signature table, not only this signature.
		/// </summary>
		public override Operation NewOperation()
		{
			return new InsertIntoListOperation();
		}

		/// <summary>
		/// Execute calls this only after the three operand type Ids have matched this signature.
		/// </summary>
		public abstract void ExecuteOperation(IAttribute listOperand, IAttribute positionOperand, IAttribute itemToAddOperand);

		#endregion

	}

	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId = "T")]
	sealed class InsertIntoListOperationSignature<BaseType, AttributeType> : InsertIntoListOperationSignature
		where AttributeType : Attribute
	{
		public InsertIntoListOperationSignature(IDataType listDataType, IDataType valueType)
			: base(listDataType, valueType)
		{
		}

		public override void ExecuteOperation(IAttribute listOperand, IAttribute positionOperand, IAttribute itemToAddOperand)
		{
			// Matching Ids do not guarantee these casts succeed; an operand of another class
			// throws InvalidCastException.
			var listOper = (ListTemplateAttribute<BaseType>)listOperand;
			Int32Attribute positionOper = (Int32Attribute)positionOperand;
			AttributeType itemToAddOper = (AttributeType)itemToAddOperand;

            // The unboxing cast needs AsObject to return exactly BaseType, for example a short for
            // Int16, not a widened value.
            listOper.Insert(positionOper.Value, (BaseType)itemToAddOper.AsObject());
        }
	}
}

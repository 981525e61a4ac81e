namespace ParametersManager.Valorizations.Attributes
{
    using System.Collections;
    using System.Diagnostics;
    using System.Globalization;
    using System.Text;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Tools;

    /// <summary>
    /// Classe de base commune aux différents types d'Attribut.
    /// </summary>
    [DebuggerDisplay("Attr : {id}, Type : {DataType.Name}")]
    public partial class Attribute : IAttribute
    {
        #region Classe privée

        /// <summary>
        /// Permet de convertir un Bitarray ne contenant pas forcément un nombre d'éléments egal à un multiple de 8.
        /// </summary>
        /// <remarks>Si le binaire est négatif, la conversion est faussée mais l'utilisation de XOR n'a pas été possible.
        /// La transformation normale pour convertir un tableau de bit en tableau de byte qui est réalisé par la méthode CopyTo est la suivante :
        /// 12 bits stockés : 00100110100 
        /// Résultat des 2 bytes produits par CopyTo : 01001101 00000001
        /// La converison est fausse : 115 est la valeur attendue mais 333 est la valeur produite
        /// Cet algorithme permet de corriger ce pb tout en prenant en compte que le nombre de bit du BitArray n'est
        /// pas forcément multiple de 8, ni inférieur à 8
        /// </remarks>
        internal class BitArrayTypeConvertor
        {
            /// <summary>
            /// FR : Nombre d'éléments du bitarray prit en compte.
            /// EN : Number of elements of the bitarray taken in account.
            /// </summary>
            private readonly int bitLength;
            /// <summary>
            /// FR : Bitset initial.
            /// EN : Initial bitset.
            /// </summary>
            private readonly BitArray inputBitArray;
            /// <summary>
            /// FR : Reste de la division euclidienne de bitLength par 8.
            /// EN : Remainder of euclidian division.
            /// </summary>
            private readonly int rest;

            /// <summary>
            /// Initializes a new instance of the <see cref="BitArrayTypeConvertor"/> class.
            /// </summary>
            /// <param name="inputBitArray">
            /// The input bit array.
            /// </param>
            public BitArrayTypeConvertor(BitArray inputBitArray)
            {
                // rest is bitLength mod 8; 12 bits give a rest of 4.
                this.inputBitArray = inputBitArray;
                this.bitLength = inputBitArray.Length;
                this.rest = this.bitLength % 8;
            }

            /// <summary>
            /// FR : Retourne la valeur d'un bit en entrée.
            /// EN : Return the value of a bit in input.
            /// </summary>
            /// <param name="index">
            /// FR : Index du bit dont on lit la valeur.
            /// EN : Index of the read bit.
            /// </param>
            /// <returns>
            /// FR : Valeur du bit.
            /// EN : Bit value.
            /// </returns>
            public bool GetInputBitAt(int index)
            {
                return index < this.bitLength && this.inputBitArray[index];
            }

            /// <summary>
            /// FR : Traduit un index d'un tableau de bit en bytearray à partir de l'index dans le tableau de bit. 
            /// EN : Translate the index of a bit into byte index in a bytearray.
            /// </summary>
            /// <param name="index">
            /// FR : Index du bit.
            /// EN : Bit index.
            /// </param>
            /// <returns>
            /// FR : Index dans le tableau des bytes.
            /// EN : Index in byte index.
            /// </returns>
            public int ByteArrrayIndexOf(int index)
            {
                // Integer division by 8: index 11 gives the byte index 1.
                int computedIndex = index / NumberConstants._EightBits;
                return computedIndex;
            }

            /// <summary>
            /// FR : Donne la valeur d'un bit contenu dans un byte.
            /// EN : Return de value of a bit in a byte.
            /// </summary>
            /// <param name="index">
            /// FR : Index du bit.
            /// EN : Index of the bit.
            /// </param>
            /// <returns>
            /// FR : La valeur du bit.
            /// EN : The value of the bit.
            /// </returns>
            public int GetByteIndexOf(int index)
            {
                // Bit position inside its byte: index 11 gives 3.
                int computedIndex = index % 8;
                return computedIndex;
            }

            /// <summary>
            /// FR : Retourne la taille de l'input en bit.
            /// EN : Return the size of the input in bit.
            /// </summary>
            /// <value>The length of the bit.</value>
            /// <returns>
            /// FR : Taille de l'input en bit.
            /// EN : Size of the input in bit.
            /// </returns>
            public int BitLength
            {
                get
                {
                    return this.bitLength;
                }
            }

            /// <summary>
            /// FR : Reste de la division euclidienne de bitLength par 8.
            /// EN : Remainder of euclidian division.
            /// </summary>
            /// <returns>
            /// FR : Le reste de la division par huit du nombre de bits.
            /// EN : The remainder of the division by eight of he number of bits.
            /// </returns>
            public int Rest
            {
                get
                {
                    return this.rest;
                }
            }
        }

        #endregion Classe privée

        #region Attributes

        /// <summary>
        /// Id de l'attribut.
        /// </summary>
        protected readonly string id;

        /// <summary>
        /// Indique si l'attribut est modifiable.
        /// </summary>
        protected readonly bool isConst;

        /// <summary>
        /// Value stored as a string.
        /// </summary>
        protected string rawValue;

        /// <summary>
        /// Type de donnée de l'attribut, pillier du comportement.
        /// </summary>
        protected readonly IDataType type;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Permet de revenir le type de valeur réel de l'attribut.
        /// </summary>
        public IDataType DataType
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Valeur de l'attribut formée sous la forme d'un Object.
        /// </summary>
        /// <remarks>Utilisé par le recopieur systématique sur tous les attributs.</remarks>
        protected IMutableElementMethods<object> InternalValue
        {
            get
            {
                // The cast throws unless the runtime type also implements
                // IMutableElementMethods<object>.
                return (IMutableElementMethods<object>)this;
            }
        }

        /// <summary>
        /// Id de l'attribut.
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Permet de vérifier si l'attribut est une constante ou s'il peut être modifié.
        /// </summary>
        public bool IsConst
        {
            get { return this.isConst; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Permet d'obtenir la valeur de l'attribut.
        /// </summary>
        /// <returns>L'objet encapsulant la valeur interne de l'attribut.</returns>
        public object AsObject()
        {
            return this.GetInternalObject();
        }

        #endregion

        #region IMutableElement

        /// <summary>
        /// Obtient le type du Valorisable.
        /// </summary>
        public string TypeValuable
        {
            get { return "Attribute"; }
        }
        /// <summary>
        /// Change la valeur de l'attribut en copiant la valeur passée en paramètre.
        /// </summary>
        /// <param name="valueToCopy">Valeur à copier dans l'attribut.</param>
        public virtual void ChangeFromAttribute(IAttribute valueToCopy)
        {
            // Stores the other attribute's stored text when it is an Attribute, else its ToString
            // output.
            Attribute other = valueToCopy as Attribute;
            this.rawValue = other != null ? other.rawValue : valueToCopy.ToString();
            this.NotifyStateChanged(this.Id, this.rawValue);
        }

        /// <summary>
        /// Change la valeur de l'attribut en copiant la valeur passée en paramètre.
        /// </summary>
        /// <param name="valueToCopy">Valeur à copier dans l'attribut.</param>
        public void ChangeFromObject(object valueToCopy)
        {
            this.SetInternalValue(valueToCopy);
            this.NotifyStateChanged(this.id, this.AsObject());
        }

        #endregion

        #region IAttribute

        /// <summary>
        /// Converti la valeur de l'attribut dans un tableau d'oject.
        /// </summary>
        public byte[] AsBytes()
        {
            // The result holds at least two bytes.
            byte[] tmpByteMask = new byte[2];

            if (this.AsObject() is BitArray)
            {
                BitArray tmpBitArray = new BitArray(16);
                tmpBitArray = (BitArray)this.AsObject();

                BitArrayTypeConvertor copy = new BitArrayTypeConvertor(tmpBitArray);
                int bitLength = copy.BitLength;
                tmpByteMask = new byte[System.Math.Max(2, (bitLength + 15) / 8)];
                for (int i = 0; i < bitLength; i += 8)
                {
                    // With i a multiple of 8, GetByteIndexOf(i) is 0, so this only checks i
                    // against bitLength and does not stop reads past the end.
                    if (i + copy.GetByteIndexOf(i) <= bitLength)
                    {
                        // Bits 0 to 3 of each group of eight go to byte index plus one, bits 4 to
                        // 7 to byte index plus zero.
                        if (copy.GetInputBitAt(i + 0)) { tmpByteMask[copy.ByteArrrayIndexOf(i + 0) + 1] |= (byte)(1 << 0); }
                        if (copy.GetInputBitAt(i + 1)) { tmpByteMask[copy.ByteArrrayIndexOf(i + 1) + 1] |= (byte)(1 << 1); }
                        if (copy.GetInputBitAt(i + 2)) { tmpByteMask[copy.ByteArrrayIndexOf(i + 2) + 1] |= (byte)(1 << 2); }
                        if (copy.GetInputBitAt(i + 3)) { tmpByteMask[copy.ByteArrrayIndexOf(i + 3) + 1] |= (byte)(1 << 3); }
                        if (copy.GetInputBitAt(i + 4)) { tmpByteMask[copy.ByteArrrayIndexOf(i + 4) + 0] |= (byte)(1 << 4); }
                        if (copy.GetInputBitAt(i + 5)) { tmpByteMask[copy.ByteArrrayIndexOf(i + 5) + 0] |= (byte)(1 << 5); }
                        if (copy.GetInputBitAt(i + 6)) { tmpByteMask[copy.ByteArrrayIndexOf(i + 6) + 0] |= (byte)(1 << 6); }
                        if (copy.GetInputBitAt(i + 7)) { tmpByteMask[copy.ByteArrrayIndexOf(i + 7) + 0] |= (byte)(1 << 7); }
                    }
                }
            }
            else
            {
                // Values that are not a BitArray always give { 0x0, 0x1 }.
                return new byte[2] { 0x0, 0x1 };
            }

            return tmpByteMask;
        }

        /// <summary>
        /// Retourne l'objet partagé par l'attribut.
        /// </summary>
        public IPublicReadOnlyElement SharedElement
        {
            get { return (IPublicReadOnlyElement)this.GetInternalObject(); }
        }

        /// <summary>
        /// Teste si l'attribut est valide (Uniquement si la valeur de l'attribut n'est pas encore contrôlée, sinon la valeur de l'attribut est retournée directement).
        /// </summary>
        public bool CheckState(IReasonsReceiver reasons)
        {
            // Validation is done by the shared helper from the data type and the stored text.
            return CommonMethodsForAttribute._CheckState(this, reasons, this.type, this.rawValue);
        }

        #endregion

        #region MuableElement Members,

        private void NotifyStateChanged(string myId, object myNewData)
        {
            // Observers are told in order; a throwing observer stops the rest from being told.
            foreach (IDataChanged client in this.observers)
            {
                client.OnDataChanged(myId, myNewData);
            }
        }

        #endregion

        #region StateDescriptor management



        #endregion

        #region Lifecycle

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        /// <param name="myType">Type de l'attribut.</param>
        /// <param name="myId">Id de l'attribut.</param>
        /// <param name="asConstant">Vrai si l'attribut est constant.</param>
        /// <param name="initialValue">Valeur initiale de l'attribut.</param>
        public Attribute(IDataType myType, string myId, bool asConstant, string initialValue)
        {
            this.type = myType;
            this.id = myId;
            this.isConst = asConstant;
            this.rawValue = initialValue;

            // The observer list is created here, so notification never finds it null after
            // construction.
            this.observers = new GenericEvent();
        }

        #endregion Lifecycle

        #region Methods

        public override string ToString()
        {
            StringBuilder _builder = new StringBuilder();
            _builder.AppendFormat(CultureInfo.InvariantCulture,
                "Value={0}",
                this.rawValue);           
            return _builder.ToString();
        }

        /// <summary>
        /// Permet de connaitre la valeur interne de l'attribut.
        /// </summary>
        /// <returns>L'objet encapsulant la valeur interne de l'attribut.</returns>
        protected object GetInternalObject()
        {
            // The value is parsed from rawValue on every call; no parsed value is cached.
            object returned = this.type.ParseStringValue(this.rawValue);

            return returned;
        }

        protected void SetInternalValue(object talVlaue)
        {
            // The data type turns the object into text; the cast throws if the result is not a
            // string.
            this.rawValue = (string)this.type.ConvertToString(talVlaue);
        }

        #endregion Methods
    }
}

/*
 * Abstract base for attribute values in the valorization tree. It holds a data type, an initial
 * value, a constant flag, an optional range of allowed values, named child properties and an
 * optional external link manager. Writes come in through the public Change methods, which check
 * writability (not constant and not remotely linked) before calling the abstract From methods that
 * subclasses implement. NotifyValueChanged raises ValueChanged and, when the root is flagged as
 * updated, runs the OnAttributeValueChanged service. Initialize takes the services manager from
 * the descriptor's root valorizator and applies the initial value. Child properties are attributes
 * themselves and are reached through paths with the "PPT" type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ArchitectureLayer.Services;
using ParametersManager.Descriptors.Properties;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations.RemoteAccess;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Services;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Repr?sente un Attribut
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "<Pending>")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "<Pending>")]
    public abstract class Attribute : Element, IExtendedAttribute
    {
        #region IExtendedAttribute Members
        private IDataType dataType;
        private bool isConstant;
        /// <summary>
        /// Dictionnaire de pros
        /// </summary>
        private ElementDictionary<Attribute> properties;
        /// <summary>
        /// Created lazily by InitializeRange and discarded when range checking is turned off.
        /// </summary>
        protected Ranges.Range valuesRange;
        /// <summary>
        /// Backs RangeCheckRequired; when it is false, Range returns null and UpdateRange does
        /// nothing.
        /// </summary>
        public bool m_RangeCheckRequired=true;

        public bool RangeCheckRequired
        {
            get
            {
                return m_RangeCheckRequired;
            }
            set
            {
                // Turning checking off discards any range already built; turning it back on builds
                // an empty range the next time one is used.
                m_RangeCheckRequired = value;
                if (m_RangeCheckRequired == false)
                {
                    valuesRange = null;
                }
            }
        }

        /// <summary>
        /// Applied by Initialize through FromString, which skips the writability check.
        /// </summary>
        string initialValue=String.Empty;
        private IServicesManager ServicesManager;
        private IExternalLinkManager externalLinkManager;

        /// <summary>
        /// Construteur de SimpleAttribute 
        /// </summary>
        /// <remarks>Permet de positionner datatype sans appeler AddDataType</remarks>
        /// <param name="myDataType">Type de donn?es manipul?es par l'attribut</param>
        protected Attribute(IDataType myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myId)
        {
            isConstant = asConstant;
            initialValue = myInitialValue;
            dataType = myDataType;
        }

        internal IExternalLinkManager ExternalLinkManager
        {
            get
            {
                IExternalLinkManager result;
                lock (this)
                {
                    result = this.externalLinkManager;
                }
                return result;
            }
            // Setting null over null, or a manager with equal LinkData, does nothing. Otherwise
            // the old manager is released before the new one is stored and built against this
            // attribute, all under the instance lock.
            set
            {
                lock (this)
                {
                    if(externalLinkManager == null && value == null)
                    {
                        return;
                    }
                    else if(externalLinkManager != null && value != null && externalLinkManager.LinkData.Equals(value.LinkData))
                    {
                        return;
                    }

                    //destroy any previous link manger
                    if (externalLinkManager != null)
                    {
                        externalLinkManager.Release();
                    }

                    externalLinkManager = value;
                    if (externalLinkManager != null)
                    {
                        externalLinkManager.Build(this);
                    }
                }
            }
        }

        /// <summary>
        /// Creates an empty Range only when checking is required and none exists yet; later calls
        /// keep the current range.
        /// </summary>
        public void InitializeRange()
        {
            if ((RangeCheckRequired) && (valuesRange == null))
            {
                valuesRange = new Ranges.Range();
            }
        }

        /// <summary>
        /// plage autoris?e des valeurs du simpleAttribute
        /// </summary>
        public virtual IRange Range
        {
            get
            {
                // The range is built on first access, so with checking on, this getter does not
                // return null.
                if (RangeCheckRequired)
                {
                    InitializeRange();
                    lock (valuesRange)
                    {
                        return this.valuesRange;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Type de donn?es manipul?es par l'attribut
        /// </summary>
        public IDataType DataType
        {
            get
            {
                IDataType result;
                lock (dataType)
                {
                    result = this.dataType;
                }
                return result;
            }
        }

        /// <summary>
        /// Calcul?e ou pas
        /// </summary>
        public bool ISConstant
        {
            get
            {
                bool result;
                lock (this)
                {
                    result = this.isConstant;
                }
                return result;
            }
            set
            {
                lock (this)
                {
                    this.isConstant = value;
                }
            }
        }

        public string InitialValue
        {
            get
            {
                string result;
                lock (this)
                {
                    result = this.initialValue;
                }
                return result;
            }
            set
            {
                lock (this)
                {
                    this.initialValue = value;
                }
            }
        }

        /// <summary>
        /// Indique si l'attribut est constant ou non
        /// </summary>
        /// <returns>constant</returns>
        public virtual bool IsConstant()
        {
            bool result;
            lock (this)
            {
                result = this.isConstant;
            }
            return result;
        }
        /// <summary>
        /// R?cup?ration des propri?t?s de l'Attribut
        /// </summary>
        /// <returns>Collection des propri?t?s</returns>
        public IList<IAttribute> GetProperties()
        {
            // Returns a new list on each call, empty when no property was added; changes to it do
            // not affect the attribute.
            IList<IAttribute> list = null;
            if (properties != null)
            {
                lock (properties)
                {
                    list = new List<IAttribute>(properties.Count);
                    foreach (Attribute property in properties.Values)
                    {
                        list.Add(property);
                    }
                }
            }
            else
            {
                list = new List<IAttribute>(0);
            }
            return list;
        }

        /// <summary>
        /// Returns null when no property with this id has been added.
        /// </summary>
        public IAttribute GetProperty(string propertyId)
        {
            IAttribute result = null;
            if (properties != null)
            {
                lock (properties)
                {
                    if (properties.ContainsKey(propertyId))
                    {
                        result = properties[propertyId];
                    }
                }
            }
            return result;
        }


        private IAttributeValueChangedHandler valueChanged;

        #region IAttribute Members
        /// <summary>
        /// Abonnement aux ?venements de modifications de valeur de l'Attribut
        /// </summary>
        public event IAttributeValueChangedHandler ValueChanged
        {
            // Synchronized accessors lock on the instance, which is the same monitor the
            // lock(this) blocks use.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                valueChanged += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                valueChanged -= value;
            }
        }
        #endregion
        #endregion
        #region ITreeDataValorizationElement Members
        /// <summary>
        /// R?f?rence de l'ascendant d'un Param?tres
        /// </summary>
        /// <remarks>Le premier anc?tre d'un param?tre est toujours un attribut.</remarks>
        /// <returns>Pas utilis?e par Attribute</returns>
        public IAttributeDescriptor GetDescriptor()
        {
            return null;
        }
        #endregion



        // -----------------
        // Attribute Methods
        // -----------------
        #region IAttribute Methods
        public virtual bool AsBoolean()
        {
            // Conversion to boolean is unsupported unless a subclass overrides it.
            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// Keeps the last four hex digits as two bytes, high byte first. Example: AsHexString "1A3"
        /// becomes "00001A3", the crop is "01A3", whole is 0x01A3 and the result is {0x01, 0xA3};
        /// "12345" keeps "2345" and drops the higher digit.
        /// </summary>
        public virtual byte[] AsBytes()
        {
            string value = AsHexString();
            value = "0000" + value;
            string crop = value.Substring(value.Length - 4, 4);
            ushort whole = System.UInt16.Parse(crop, NumberStyles.HexNumber);
            byte[] result = new byte[2];
            // Manip Octets de poids faible/fort
            result[0] = (byte)(((0xFF00 & whole) >> 8));
            result[1] = (byte)(0x00FF & whole);
            return result;
        }

        public abstract string AsString();

        /// <summary>
        /// Valeur du param?tre sous forme d'une cha?ne, cette cha?ne contient du code Html pour 
        /// les traitements de formattage sp?cifiques ? certaines classes CSharp (type DateTime 
        /// notamment). 
        /// </summary>
        public virtual string AsDisplayedValue()
        {
            return AsString();
        }

        public abstract string AsHexString();

        public abstract object AsObject();

        /// <summary>
        /// Returns true without changing anything when the attribute is not writable; otherwise
        /// returns what From reports.
        /// </summary>
        public bool ChangeFrom(object sender, object value)
        {
            bool result = true;
            if (IsWritable())
            {
                result = From(sender, value);
            }
            return result;
        }

        protected abstract bool From(object sender, object value);

        /// <summary>
        /// Same writability gate as ChangeFrom, applied to FromString.
        /// </summary>
        public bool ChangeFromString(object sender, string value)
        {
            bool result = true;
            if (IsWritable())
            {
                result = FromString(sender, value);
            }
            return result;
        }

        protected abstract bool FromString(object sender, string value);

        public bool ChangeFromHexString(object sender, string value)
        {
            bool result = true;
            if (IsWritable())
            {
                result = FromHexString(sender, value);
            }
            return result;
        }

        protected abstract bool FromHexString(object sender, string value);

        /// <summary>
        /// Goes through ChangeFromString with a null sender, so constant and remotely linked
        /// attributes ignore the default and still report true.
        /// </summary>
        public virtual bool SetDefaultValue(string defaultValue)
        {
            return ChangeFromString(null, defaultValue);
        }

        /// <summary>
        /// Permet de r?percuter un changement de valeur affich?e (Coonvertie par un affichage sp?cifique).
        /// </summary>
        public bool ChangeFromDisplayedString(object sender, string displayedValue)
        {
            // Same writability gate as the other Change methods, applied to FromDisplayedValue.
            bool result = true;
            if (IsWritable())
            {
                result = FromDisplayedValue(sender, displayedValue);
            }
            return result;
        }
        /// <summary>
        /// Initialisation de la structure arborescente de valorisation
        /// </summary>
        public virtual void Initialize(IAttributeDescriptor myDescriptor)
        {
            // FromString is called directly here, bypassing the writability check, so constant
            // attributes still get their initial value. The services manager is taken only when
            // the descriptor has a root valorizator; otherwise it stays unset and
            // NotifyValueChanged runs no service.
            lock (this)
            {
                if (myDescriptor.GetRootValorizator() != null)
                {
                    ServicesManager = myDescriptor.GetRootValorizator().ServicesManager;
                }
                FromString(null,initialValue);
            }
        }

        #region ITreeElement Members

        /// <summary>
        /// Resolves a path one node at a time: the first node's type and id select a direct child
        /// through getIdentifiedChild, and the rest of the path is resolved by that child. Returns
        /// null when the first node matches no child.
        /// </summary>
        public override IElement GetChild(string childPath)
        {
            IElement result = null;
            string firstNode = ElementPath._GetFirstNode(childPath);
            string firstNodeType = ElementPath._GetFirstElementType(firstNode);
            string firstNodeId = ElementPath._GetFirstElementId(firstNode);

            result = getIdentifiedChild(firstNodeType, firstNodeId);

            if (result != null)
            {
                childPath = ElementPath._RemoveFirstNode(childPath);
                if (!string.IsNullOrEmpty(childPath))
                {
                    result = result.GetChild(childPath);
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Only the external link manager is released; child properties are left as they are.
        /// </summary>
        public virtual void Release()
        {
            ReleaseExternalLinkManager();
            // Les properties sont ? l'attributes ce que les attributes sont aux Parameter, ? savoir
            // de simples childs de l'attribut.
        }

        private void ReleaseExternalLinkManager()
        {
            if (ExternalLinkManager != null)
            {
                ExternalLinkManager.Release();
                ExternalLinkManager = null;
            }
        }


        /// <summary>
        /// Lorsque l'attribut n'est pas constant mais contient un lien d?riv?, il peut passer
        /// en lecture seule.
        /// </summary>
        protected bool IsWritable()
        {
            // A remote external link makes the attribute read-only for ordinary writes even when
            // it is not constant; ChangeFromMasterString skips this check.
            bool result = !IsConstant();
            if ((this.ExternalLinkManager != null) && (this.ExternalLinkManager.LinkType == ExternalLinkData.LinkType.Remote))
            {
                result = false;
            }
            return result;
        }

        protected bool IsWritableFromMaster()
        {
            return !IsConstant();
        }

        /// <summary>
        /// Checks only the constant flag, so a remotely linked attribute can still be written
        /// through this method.
        /// </summary>
        public bool ChangeFromMasterString(object sender, string value)
        {
            bool result = true;
            if (IsWritableFromMaster())
            {
                result = FromString(sender, value);
            }
            return result;
        }

        protected virtual IElement getIdentifiedChild(string childType, string childId)
        {
            IElement result = null;
            if (properties != null)
            {
                lock (properties)
                {
                    // Only the "PPT" child type is resolved here; any other type gives null unless
                    // a subclass overrides this method.
                    switch (childType)
                    {
                        case "PPT":
                            if (properties.ContainsKey(childId))
                            {
                                result = properties[childId];
                            }
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// conversion de l'affichage et application de la nouvelle valeur 
        /// </summary>
        /// <remarks>Impl?mentation par d?faut</remarks>
        protected virtual bool FromDisplayedValue(object sender, string displayedValue)
        {
            // By default the displayed text is treated as the plain string form; subclasses with
            // special display formats override this.
            return FromString(sender, displayedValue);
        }

        /// <summary>
        /// Enregistre une nouvelle propri?t? au param?tre
        /// </summary>
        /// <param name="property">nouvelle propri?t?</param>
        public void AddProperty(Attribute property)
        {
            // The dictionary is created on first use and serves as its own lock. Null and already
            // contained properties are ignored. An added property gets this attribute as its
            // parent, so UpdatePathes gives it the "PPT" form.
            if (properties == null)
            {
                properties = new ElementDictionary<Attribute>();
            }

            lock (properties)
            {
                if (property != null)
                {
                    if (!properties.ContainsKey(property))
                    {
                        properties.Add(property);
                        property.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// ValueChanged handlers are skipped for constant attributes, but the
        /// OnAttributeValueChanged service still runs whenever a services manager is set and the
        /// tree root is flagged as updated.
        /// </summary>
        protected void NotifyValueChanged(object sender)
        {
            if ((valueChanged != null) && (!this.ISConstant))
            {
                valueChanged(sender, this);
            }
            lock (this)
            {
                if ((this.ServicesManager != null) && (this.IsRootUpdated) )
                {
                    this.ServicesManager.ExecuteInternalService("ParametersManagerServices", 
                        PMServicesType.OnAttributeValueChanged, this, sender);
                }
            }
        }

        /// <summary>
        /// Builds the path from the parent's path: "PPT" when the parent is itself an attribute,
        /// "ATB" otherwise, and empty when there is no parent. Parent.Path is recomputed up the
        /// tree on each call.
        /// </summary>
        public override string UpdatePathes()
        {
            string result;
            if (Parent != null)
            {
                if (Parent is IAttribute)
                {
                    result = ElementPath._CreatePath(Parent.Path, "PPT", Id);
                }
                else
                {
                    result = ElementPath._CreatePath(Parent.Path, "ATB", Id);
                }
            }
            else
            {
                result = String.Empty;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Does nothing when range checking is off; otherwise creates the range if needed and
        /// passes newRange with the attribute's data type to it.
        /// </summary>
        public virtual void UpdateRange(string newRange)
        {
            if (RangeCheckRequired)
            {
                InitializeRange();
                valuesRange.UpdateRange(this.dataType, newRange);
            }
        }
    }

}

using System;
using System.Reflection;
using System.ComponentModel;
using Attribute = System.Attribute;

namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// Provide a medium to return and filter the properties of the target component.
    /// </summary>
    /// <remarks>
    /// Use this helper class to manipulates the runtime on-demand attributes of a component.
    /// </remarks>
    /// <example>
    /// Using this class along with the DependsOnPropertyAttribute.
    /// </example>
    public class DynamicTypeDescriptor
    {
        /// <summary>
        /// Returns a collection of PropertyDescriptor that represents the properties available on this component.
        /// </summary>
        /// <param name="component">An instance of the component to retrieve the properties from.</param>
        /// <returns>Return a PropertyDescriptorCollection filtered base on DependsOn attribute rule.</returns>
        /// <seealso cref="DependsOnPropertyAttribute"/>
        public static PropertyDescriptorCollection GetProperties(object component)
        {
            // Only public instance properties are described; static and non-public ones never
            // appear in the collection.
            PropertyInfo[] props = component.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            System.Collections.ArrayList propertyInfos = new System.Collections.ArrayList(props.Length);
            foreach (PropertyInfo prop in props)
            {
                // Each DependsOn attribute is swapped for the attribute it evaluates to against
                // the current component state, so visibility or category can follow other property
                // values; other attributes pass through unchanged.
                System.Collections.ArrayList attrs = new System.Collections.ArrayList();
                foreach (Attribute attr in prop.GetCustomAttributes(true))
                {
                    if (attr is DependsOnPropertyAttribute)
                    {
                        // A null result from Evaluate is added as is and would be part of the
                        // attribute array.
                        attrs.Add(((DependsOnPropertyAttribute)attr).Evaluate(component));
                    }
                    else
                    {
                        attrs.Add(attr);
                    }
                }
                // Every property yields a descriptor, even one without any attributes.
                propertyInfos.Add(new PropertyInfoDescriptor(prop, (Attribute[])attrs.ToArray(typeof(Attribute))));
            }

            return new PropertyDescriptorCollection((PropertyDescriptor[])propertyInfos.ToArray(typeof(PropertyDescriptor)));
        }
    }

    /// <summary>
    /// This attribute specify that a property depends on one or multiple other properties.
    /// </summary>
    /// <remarks>
    /// Parent class of all the DependsOn attribute for enabling the on-demand properties.
    /// </remarks>
    /// <example>
    /// Using this class along with the DependsOnPropertyAttribute.
    /// </example>
    /// <seealso cref="DynamicTypeDescriptor"/>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class DependsOnPropertyAttribute : Attribute
    {
        #region Private members
        /// <summary>
        /// Name of the property of the target object whose value drives the evaluation.
        /// </summary>
        private string _property;
        /// <summary>
        /// Null for a plain property; a one-element array holding the index for an indexed
        /// property.
        /// </summary>
        private object[] _index;
        #endregion

        #region Protected Abstract Methods
        /// <summary>
        /// Evaluate and return the specific Attribute Type given by the requested property.
        /// </summary>
        /// <param name="value">
        /// The value of the requested property which serve as the logic base in order to return
        /// the desired Attribute Type. This value is also an attribute of the target property
        /// but since the requested property serve as a dependance to the target property, this
        /// information will be useful in the evalution logic.
        /// (This maybe the case of some property that has a dynamic Category Attribute based on 
        /// this formal property).
        /// </param>
        /// <returns>The desired PropertyInfoDescriptor Attribute after the evaluation is complete.</returns>
        protected abstract Attribute OnEvaluateCoplete(object value);
        #endregion

        #region Protected Constructors
        /// <summary>
        /// Base constructor of this DependsOnPropertyAttribute.
        /// </summary>
        /// <param name="property">The requested property on which depends this value. 
        /// This requested property will be evalute towards the current attribute rule.
        /// Only accept a property of the calling target object.</param>
        protected DependsOnPropertyAttribute(string property)
        {
            _property = property;
            _index = null;
        }

        /// <summary>
        /// Base constructor of this DependsOnPropertyAttribute.
        /// </summary>
        /// <param name="property">The requested property on which depends this value. 
        /// This requested property will be evalute towards the current attribute rule.
        /// Only accept a property of the calling target object.</param>
        /// <param name="index">This index will be passed as parameter in the case the
        /// requested property is an index (this[int] index property).</param>
        protected DependsOnPropertyAttribute(string property, int index)
        {
            _property = property;
            _index = new object[] { index };
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Evaluate the code and expressions contained in DependsOnPropertyAttribute 
        /// and return the value of the evaluation.
        /// </summary>
        /// <param name="container">The targeted object of the DependsOnPropertyAttribute
        /// attributes. (This object instance of the Type with DependsOnPropertyAttribute attributes)
        /// </param>
        /// <returns></returns>
        public Attribute Evaluate(object container)
        {
            // The dependency is read fresh on every call, so results reflect the component's
            // values at the moment the descriptor is built.
            return OnEvaluateCoplete(RuntimeEvaluator.Eval(container, _property, _index));
        }
        #endregion

        #region Private Classes
        /// <summary>
        /// Simple reflection evaluator for evaluting the requested properties.
        /// </summary>
        private class RuntimeEvaluator
        {
            #region Reflection
            /// <summary>
            /// Evaluate the requested property of the target object to be evaluate.
            /// </summary>
            /// <param name="container">The object to be evaluated.</param>
            /// <param name="property">The requested property to be evaluated for evaluate base on object.</param>
            /// <param name="index">If it is an index property, then pass the index number in this parameter</param>
            /// <returns>The value of the requested property.</returns>
            public static object Eval(object container, string property, object[] index)
            {
                // GetProperty by name alone throws AmbiguousMatchException if several properties
                // share the name, such as overloaded indexers.
                PropertyInfo info = container.GetType().GetProperty(property);
                // A missing property evaluates as null rather than throwing, so OnEvaluateCoplete
                // must handle null.
                if(null != info)
                    return info.GetValue(container, index);
                return null;
            }
            #endregion
        }
        #endregion
    }
}

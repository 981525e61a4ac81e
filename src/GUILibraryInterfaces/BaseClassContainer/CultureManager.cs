/*
 * Reapplies localized designer resources to an existing component tree for a given culture, so a
 * live control can change language. ApplyResources handles base types first, then merges resource
 * sets from the invariant culture up to the requested one through LoadResources. It then matches
 * ">>name.Name" entries to the instance's fields, recurses into each matched child, and assigns
 * every "name.Property" value through property descriptors. Size and Location go instead through
 * SetControlSize and SetControlLocation, which keep docked and anchored layouts from being
 * overwritten.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Resources;
using System.Globalization;
using System.Reflection;
namespace GUILibraryInterfaces.BaseClassContainer
{
    // Static class in charge of applying resources to a container control. 
    // All this code come from MS C# code generator 
    public class CultureManager
    {
        /// <summary>
        /// Masks that test whether an anchor spans both sides of an axis; on such an axis the
        /// control keeps its current extent.
        /// </summary>
        private const AnchorStyles anchorLeftRight = AnchorStyles.Left | AnchorStyles.Right;
        private const AnchorStyles anchorTopBottom = AnchorStyles.Top | AnchorStyles.Bottom;
        private const AnchorStyles anchorAll = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

        /// <summary>
        /// componentType selects the embedded ".resources" stream to read and instance receives the
        /// values; the method recurses both up the base types and down into child components.
        /// </summary>
        public static void ApplyResources(Type componentType, Component instance, CultureInfo culture)
        {
            // This is necessary because we don't recurse for base classes.
            Stream resourceStream = componentType.Assembly.GetManifestResourceStream(componentType.FullName + ".resources");
            // The check comes before the base-type recursion, so a type without its own stream
            // also skips its base types' resources.
            if (resourceStream == null)
            {
                return;
            }

            Type baseType = componentType.BaseType;
            // Base types are applied first so the derived type's values, assigned afterwards, win
            // for the same property.
            if (baseType != null)
            {
                ApplyResources(baseType, instance, culture);
            }

            ComponentResourceManager rm = new ComponentResourceManager(componentType);
            SortedList<string, object> resources = new SortedList<string, object>();
            LoadResources(rm, culture, resources);

            Dictionary<string, Component> components = new Dictionary<string, Component>();
            Dictionary<Type, IExtenderProvider> providers = new Dictionary<Type, IExtenderProvider>();

            bool stripDollar = false;

            // "$this" is the key for the root, so entries such as "$this.Text" are applied to
            // instance itself.
            components["$this"] = instance;

            // NonPublic is included so private component fields such as commandBar are found.
            FieldInfo[] fields = componentType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            foreach (FieldInfo field in fields)
            {
                string name = field.Name;
                if (stripDollar)
                {
                    name = name.Substring(1, name.Length - 1);
                }

                // A field is treated as a component only when a matching key exists; for example,
                // field commandBar needs ">>commandBar.Name". Null and non-Component field values
                // are skipped.
                string nameProperty = ">>" + name + ".Name";
                if (resources.ContainsKey(nameProperty))
                {
                    Component c = field.GetValue(instance) as Component;
                    if (c != null)
                    {
                        components[name] = c;

                        // Each child gets its own resources applied recursively, using its runtime
                        // type.
                        ApplyResources(c.GetType(), c, culture);
                        if (c is IExtenderProvider)
                        {
                            providers[c.GetType()] = c as IExtenderProvider;
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, object> entry in resources)
            {
                string key = entry.Key;
                object value = entry.Value;

                // Only keys with exactly one dot are handled; "commandBar.Text" gives name
                // "commandBar" and prop "Text", while "a.b.c" or dotless keys are ignored.
                string[] parts = key.Split('.');
                if (parts.Length == 2)
                {
                    string name = parts[0];
                    string prop = parts[1];

                    // ">>" entries only identified components above and are not assigned.
                    if (name.StartsWith(">>"))
                    {
                        continue;
                    }

                    Component component = null;
                    // Names that match neither "$this" nor a field are dropped.
                    if (!components.TryGetValue(name, out component))
                    {
                        continue;
                    }

                    Control control = component as Control;
                    if (control != null)
                    {
                        // Setting the size explicitly if a Form or a PanelContainer is forbidden so App size is not altered 
                        // and 2 drawings are not done
                        switch (prop)
                        {
                            // ClientSize leaves the switch and is assigned through the property
                            // descriptor below like any other property.
                            case "ClientSize":
                                break;
                            // Like designer we prevent dock anchored controls from displacing 
                            case "Size":
                                // continue bypasses the descriptor, so Size and Location are set
                                // only through the helpers, which may ignore or adjust them.
                                SetControlSize(control, (Size)value);
                                continue;
                            case "Location":
                                SetControlLocation(control, (Point)value);
                                continue;
                            default :
                                break;
                        }
                    }

                    // Find with ignoreCase false means the property name must match exactly.
                    PropertyDescriptor property = TypeDescriptor.GetProperties(component).Find(prop, false);

                    if (property != null && !property.IsReadOnly)
                    {
                        // Validate that the value is in fact of the same type as the property.
                        if (value != null && !property.PropertyType.IsInstanceOfType(value))
                        {
                            // A mismatched value is skipped silently; a null value is still
                            // assigned.
                            continue;
                        }

                        property.SetValue(component, value);
                    }
                }
            }
        }

        private static void LoadResources(ComponentResourceManager rm, CultureInfo culture, SortedList<string, object> resources)
        {
            // We need to load these in the reverse order.  Higher precidence must always win.
            if (!culture.Equals(CultureInfo.InvariantCulture))
            {
                // Recursion reaches the invariant culture before reading anything, so for fr-CA
                // the sets are read as invariant, then fr, then fr-CA, and a key in fr-CA
                // overwrites the same key from fr.
                LoadResources(rm, culture.Parent, resources);
            }

            // With tryParents true, a culture lacking its own set yields a parent's set, so the
            // same values may be written again harmlessly.
            ResourceSet rs = rm.GetResourceSet(culture, true, true);
            if (rs != null)
            {
                foreach (System.Collections.DictionaryEntry de in rs)
                {
                    resources[(string)de.Key] = de.Value;
                }
            }
        }

        /// <summary>
        /// Size is a struct passed by value, so the adjustments below only change the local copy
        /// before the final assignment.
        /// </summary>
        protected static void SetControlSize(Control control, Size size)
        {
            if (control is Form || control is PanelContainer)
            {
                return;
            }

            // Fill or exactly all four anchors means layout owns the size, so the resource size is
            // dropped entirely.
            if (control.Dock == DockStyle.Fill
                || control.Anchor == anchorAll)
            {
                return;
            }

            // For example, a control docked Top and given 200x30 keeps its current width and takes
            // height 30.
            if (control.Dock == DockStyle.Top
                || control.Dock == DockStyle.Bottom
                || (control.Anchor & anchorLeftRight) == anchorLeftRight)
            {
                size.Width = control.Width;
            }

            if (control.Dock == DockStyle.Left
                || control.Dock == DockStyle.Right
                || (control.Anchor & anchorTopBottom) == anchorTopBottom)
            {
                size.Height = control.Height;
            }

            control.Size = size;
        }

        /// <summary>
        /// Location is also a local copy; Forms and any docked control are left where they are.
        /// </summary>
        protected static void SetControlLocation(Control control, Point location)
        {
            // Setting the Location of form is forbidden
            if (control is Form)
            {
                return;
            }

            //no need to reposition docked control
            if (control.Dock != DockStyle.None)
            {
                return;
            }

            //Docked to the Right
            if ((control.Anchor & (AnchorStyles.Left | AnchorStyles.Right)) == AnchorStyles.Right)
            {
                location.X = control.Left;
            }

            //Docked to the Bottom
            if ((control.Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == AnchorStyles.Bottom)
            {
                location.Y = control.Top;
            }

            control.Location = location;
        }
    }
}

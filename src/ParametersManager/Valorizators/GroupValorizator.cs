namespace ParametersManager.Valorizators
{
    using System;
    using System.Collections.Generic;

    using ParametersManager.Descriptors.Groups;
    using ParametersManager.Valorizations.Groups;

    /// <summary>
    /// Specialized valorizator for group.
    /// </summary>
    internal sealed class GroupValorizator : AttributeSetValorizator
    {
        /// <summary>
        /// Initializes a new instance of the GroupValorizator class.
        /// </summary>
        /// <param name="myValorizationContext">The valorization context.</param>
        /// <param name="rootValorizator">Root valorizator.</param>
        public GroupValorizator(
            Valorizator.IValorizationContext myValorizationContext,
            Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
        }

        /// <summary>
        /// Valorizes a parameters group with its descriptor. Creates a new parameters group if needed.
        /// </summary>
        /// <param name="groupDescriptor">Parameters group descriptor.</param>
        /// <returns>A valorized the parameters group.</returns>
        public Group Valorize(IGroupDescriptor groupDescriptor)
        {
            // Passing a null group makes Valorize create a new group.
            return Valorize(null, groupDescriptor);
        }

        /// <summary>
        /// Valorizes a parameters group with its descriptor.
        /// </summary>
        /// <param name="existingGroup">Existing group to valorize.</param>
        /// <param name="groupDescriptor">Parameters group descriptor.</param>
        /// <returns>A valorized the parameters group, null if the descriptor is null.</returns>
        public Group Valorize(Group existingGroup, IGroupDescriptor groupDescriptor)
        {
            // Declaration.
            Group myGroup = null;

            // If descriptor not null.
            if (groupDescriptor != null)
            {
                // If the group already exists.
                if (existingGroup != null)
                {
                    // An existing group is reused and filled again in place, so its parent is not
                    // reassigned.
                    myGroup = existingGroup;
                }
                else
                {
                    // Instanciate.
                    myGroup = new Group(groupDescriptor.Id, groupDescriptor);

                    // The parameters manager is the parent of its group.
                    myGroup.Parent = this.valorizationContext.Model;
                }

                // Push the group descriptor in the context.
                Context.PushGroup(groupDescriptor);

                // Fill the group.
                this.Fill(myGroup, groupDescriptor);

                // Pop the group descriptor from context.
                Context.PopGroup();
            }

            return myGroup;
        }

        /// <summary>
        /// Fill a parameters group.
        /// </summary>
        /// <param name="group">Parameters group to fill.</param>
        /// <param name="groupDescriptor">Parameters group descriptor.</param>
        private void Fill(Group group, IGroupDescriptor groupDescriptor)
        {
            // Subgroups are filled before parameters and attributes, each one reusing the model's
            // group with the same id when there is one.
            IList<IGroupDescriptor> subGroupDescriptors = groupDescriptor.GetSubgroupDescriptors();

            // One child valorizator serves all subgroups; every recursive call pushes and pops its
            // own descriptor on the shared context.
            GroupValorizator myGroupValorizator = new GroupValorizator(this.Context, this.rootValorizator);

            Int32 count = subGroupDescriptors.Count;
            for (Int32 index = 0; index < count; index++)
            {
                IGroupDescriptor myGroupDescriptor = subGroupDescriptors[index];

                Group myGroup = (Group)Context.Model.GetGroup(myGroupDescriptor.Id);

                Group myValorizedGroup = myGroupValorizator.Valorize(myGroup, myGroupDescriptor);

                // The valorized subgroup is registered in the model as well as under its parent
                // group, so it can later be found by id.
                Context.Model.AddGroup(myValorizedGroup);

                group.AddSubGroup(myValorizedGroup);
            }

            IDictionary<String, String> parameterFullPaths = groupDescriptor.GetParameterFullPaths();

            foreach (KeyValuePair<String, String> pair in parameterFullPaths)
            {
                // The dictionary value is the parameter's full path in the model and the key is
                // the name it is given inside the group; the cast throws if the path leads to
                // something other than a Parameter.
                Valorizations.Parameters.Parameter myParameter = (Valorizations.Parameters.Parameter)Context.Model.GetChild(pair.Value);
                group.AddParameter(myParameter, pair.Key);
            }

            // Attributes are filled last, after the subgroups and parameters are attached.
            this.FillAttributes(groupDescriptor, group);
        }
    }
}

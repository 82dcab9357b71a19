using System;
using System.Collections;
using System.Collections.Generic;

using Codify.Common.Utility;

namespace WELSAVEL.R2S.Model.Components
{
    /// <summary>
    /// Container that holds loaded UI components for specified project entities.
    /// </summary>
    public class EntityComponentCollection : IEnumerable<object>
    {
        /// <summary>
        /// Backing UI components dictionary.
        /// </summary>
        readonly Dictionary<Type, object> components = new Dictionary<Type, object>();

        /// <summary>
        /// Add a component.
        /// </summary>
        public void Add<T>(T component)
        {
            component.RequireNotNull(nameof(component));

            // Components are keyed by the type argument T, not the runtime type. Adding a second
            // component for the same T throws from Dictionary.Add.
            this.components.Add(typeof(T), component);
        }

        /// <summary>
        /// Retrieve a component.
        /// </summary>
        public T Get<T>()
        {
            // Throws KeyNotFoundException when nothing was added under exactly this T.
            return (T)this.components[typeof(T)];
        }

        /// <summary>
        /// Ask if the specified component type has been load.
        /// </summary>
        public bool TryGet<T>(out T component)
        {
            bool result = this.components.TryGetValue(typeof(T), out var obj);

            // On a miss obj is null, so component is null for reference types. For a non-nullable
            // value type T, unboxing null throws.
            component = (T)obj;

            return result;
        }

        /// <summary>
        /// Enumerate the loaded components.
        /// </summary>
        public IEnumerator<object> GetEnumerator()
        {
            return this.components.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}

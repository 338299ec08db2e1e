/*
 * A registry, shared through Instance, that maps each model type to one controller object and one
 * view type. A registration replaces any earlier one for the same model. Validate checks that the
 * two maps agree, and Dispose disposes the controllers and empties both maps.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Mvc
{
    /// <summary>
    /// Pairs each model type with its controller and its view type.
    /// </summary>
    public class MvcManager : IDisposable
    {
        private static readonly MvcManager instance = new MvcManager();

        private readonly Dictionary<Type, IMvcController> controllers = new Dictionary<Type, IMvcController>();
        private readonly Dictionary<Type, Type> views = new Dictionary<Type, Type>();

        public static MvcManager Instance
        {
            get { return instance; }
        }

        public void AddController<TModel>(IMvcController controller)
        {
            // A second controller for the same model type replaces the first without disposing it.
            controllers[typeof(TModel)] = controller;
        }

        public void AddView<TModel, TView>()
        {
            views[typeof(TModel)] = typeof(TView);
        }

        [Obsolete("Cast the controller returned to its own type")]
        public IMvcController GetController<TModel>()
        {
            IMvcController controller;
            // Returns null when no controller is registered for the model.
            controllers.TryGetValue(typeof(TModel), out controller);
            return controller;
        }

        /// <summary>
        /// Every model with a view has a controller of that model type, and the other way round.
        /// </summary>
        public void Validate()
        {
            foreach (var model in views.Keys)
            {
                if (!controllers.ContainsKey(model))
                    throw new InvalidOperationException("No controller for the model " + model.Name);
            }
            foreach (var pair in controllers)
            {
                // The key must equal the controller's own ModelType, so a controller registered
                // under another model's type fails here.
                if (pair.Value.ModelType != pair.Key)
                    throw new InvalidOperationException("The controller " + pair.Value.GetType().Name + " is not for the model " + pair.Key.Name);
            }
        }

        public void Dispose()
        {
            // Only controllers that implement IDisposable are disposed. Both maps are then
            // cleared, which leaves Instance empty but still usable.
            foreach (var controller in controllers.Values)
                (controller as IDisposable)?.Dispose();
            controllers.Clear();
            views.Clear();
        }
    }
}

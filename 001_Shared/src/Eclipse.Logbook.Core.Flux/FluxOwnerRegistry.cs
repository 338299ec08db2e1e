using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Core.Flux
{
    /// <summary>
    /// A data structure used for holding multiple instances of FluxContainer
    /// that are locatable by an tractor/driverId key pair known as a FluxOwner.
    /// </summary>
    public class FluxOwnerRegistry: IDisposable
    {
        /// <summary>
        /// Internal container for storing FluxOwner:FluxContainer key:value pairs
        /// </summary>
        private Dictionary<FluxOwner, FluxContainer> instanceDictionary;

        /// <summary>
        /// A convenience method for getting a driver's FluxContainer by driverId.
        /// </summary>
        public FluxContainer this[int driverId] 
        { 
            get 
            {
                // This is a driver-only key with a null tractor. It never matches a key holding
                // the same driver together with a tractor.
                return Locate(FluxOwner.Make(driverId, null));
            }
        }

        /// <summary>
        /// A convenience method for getting a tractor's FluxContainer by tractor.
        /// </summary>
        public FluxContainer this[string tractor]
        {
            get
            {
                // This is a tractor-only key with driverId 0, so a driver whose id is 0 with this
                // tractor resolves to the same container.
                return Locate(FluxOwner.Make(0, tractor));
            }
        }

        /// <summary>
        /// A convenience method for getting a driver/truck pair's FluxContainer by its own constituent values.
        /// </summary>
        public FluxContainer this[int driverId, string tractor]
        {
            get
            {
                return Locate(FluxOwner.Make(driverId, tractor));
            }
        }

        /// <summary>
        /// A convenience method for getting a driver/truck pair's FluxContainer by its FluxOwner.
        /// </summary>
        public FluxContainer this[FluxOwner fluxOwner]
        {
            get
            {
                return Locate(fluxOwner);
            }
        }


        /// <summary>
        /// Constructs a FluxOwnerRegistry ready for use
        /// </summary>
        public FluxOwnerRegistry()
        {
            instanceDictionary = new Dictionary<FluxOwner, FluxContainer>();
        }

        /// <summary>
        /// Implements the finalization or clean up logic for this object.
        /// </summary>
        public void Dispose()
        {
            // After Dispose the dictionary is null, so any later Locate, ContainerExists or Clear
            // call throws.
            Clear();
            instanceDictionary = null;
        }

        /// <summary>
        /// Returns a FluxContainer using the key values of the driverId and tractor to locate it.
        /// If the driverId and tractor do not create a key with an existing container, a new one is created. 
        /// </summary>
        /// <param name="driverId">driverId used to locate a container</param>
        /// <param name="tractor">truck number string used to locate a container</param>
        /// <returns></returns>
        public FluxContainer Locate(int driverId, string tractor)
        {
            return Locate(FluxOwner.Make(driverId, tractor));
        }
        

        /// <summary>
        /// Returns a FluxContainer using the key values of the source FluxOwner object to locate it.
        /// If the FluxOwner does not create a key with an existing container, a new one is created. 
        /// </summary>
        /// <param name="fluxOwner"></param>
        /// <returns></returns>
        public FluxContainer Locate(FluxOwner fluxOwner)
        {
            // For a non-null owner this never returns null. A missing key gets a new container
            // that stays registered, so every indexer read adds an entry. Keys match by FluxOwner
            // value equality, not by reference.
            if (!instanceDictionary.ContainsKey(fluxOwner))
            {
                var result = FluxContainer.Make(fluxOwner);
                instanceDictionary.Add(fluxOwner, result);
                return result;
            }

            return instanceDictionary[fluxOwner];
        }

      
        /// <summary>
        /// Returns a true/false result as to whether or not a FluxContainer already exists with the keys of the FluxOwner passed as an arguement.
        /// </summary>
        /// <param name="driverId"></param>
        /// <param name="tractor"></param>
        public bool ContainerExists(int driverId, string tractor)
        {
            // Unlike Locate, this only checks for a container and never adds one.
            return instanceDictionary.ContainsKey(FluxOwner.Make(driverId, tractor));
        }

        /// <summary>
        /// Clear out every instantiated FluxContainer in the registry.
        /// </summary>
        public void Clear()
        {
            // Calls Clear on each container but keeps all keys, so later Locate calls return the
            // same instances.
            foreach (var keyValuePair in instanceDictionary)
                keyValuePair.Value.Clear();
        }

    }
}

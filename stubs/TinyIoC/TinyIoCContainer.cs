// Stands in for TinyIoC's TinyIoCContainer (the TinyIoC package): the registrations and resolves
// that EllaRen's ViewModelLocator makes, with constructor injection and singletons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
    public sealed class TinyIoCContainer
    {
        private readonly Dictionary<Type, RegisterOptions> registrations = new Dictionary<Type, RegisterOptions>();

        /// <summary>
        /// Registers a concrete type; every Resolve builds a new instance.
        /// </summary>
        public RegisterOptions Register<RegisterType>() where RegisterType : class
        {
            return Register(typeof(RegisterType), typeof(RegisterType));
        }

        /// <summary>
        /// Registers an existing instance; every Resolve returns it.
        /// </summary>
        public RegisterOptions Register<RegisterType>(RegisterType instance) where RegisterType : class
        {
            return Store(new RegisterOptions(this, typeof(RegisterType)) { Instance = instance });
        }

        /// <summary>
        /// Maps an interface to an implementation; every Resolve builds a new instance unless
        /// AsSingleton is called.
        /// </summary>
        public RegisterOptions Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            return Register(typeof(RegisterType), typeof(RegisterImplementation));
        }

        public RegisterOptions Register(Type registerType, Type registerImplementation)
        {
            return Store(new RegisterOptions(this, registerType) { Implementation = registerImplementation });
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType));
        }

        /// <summary>
        /// Resolves a registered type, or builds an unregistered concrete class by its constructor.
        /// </summary>
        public object Resolve(Type resolveType)
        {
            RegisterOptions registration;
            lock (registrations)
            {
                registrations.TryGetValue(resolveType, out registration);
            }

            if (registration == null)
            {
                if (resolveType.IsInterface || resolveType.IsAbstract)
                {
                    throw new TinyIoCResolutionException(resolveType);
                }
                return Construct(resolveType);
            }

            return registration.GetInstance();
        }

        // A later registration of the same type replaces the earlier one.
        private RegisterOptions Store(RegisterOptions options)
        {
            lock (registrations)
            {
                registrations[options.RegisterType] = options;
            }
            return options;
        }

        /// <summary>
        /// Builds the type with its public constructor that has the most parameters the container
        /// can resolve, each resolved from the container.
        /// </summary>
        private object Construct(Type implementation)
        {
            var constructor = implementation.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            if (constructor == null)
            {
                throw new TinyIoCResolutionException(implementation);
            }

            var arguments = constructor.GetParameters()
                .Select(p => Resolve(p.ParameterType))
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                throw new TinyIoCResolutionException(implementation, e.InnerException);
            }
        }

        /// <summary>
        /// A registered type, or a concrete class other than string that can be built.
        /// </summary>
        private bool CanResolve(Type type)
        {
            lock (registrations)
            {
                if (registrations.ContainsKey(type))
                {
                    return true;
                }
            }
            return type.IsClass && !type.IsAbstract && type != typeof(string);
        }

        public sealed class RegisterOptions
        {
            private readonly TinyIoCContainer container;
            private readonly object singletonLock = new object();
            private bool singleton;

            internal RegisterOptions(TinyIoCContainer container, Type registerType)
            {
                this.container = container;
                RegisterType = registerType;
            }

            internal Type RegisterType { get; }

            internal Type Implementation { get; set; }

            internal object Instance { get; set; }

            /// <summary>
            /// The implementation is built on its first Resolve, and that instance is returned from
            /// then on.
            /// </summary>
            public RegisterOptions AsSingleton()
            {
                singleton = true;
                return this;
            }

            internal object GetInstance()
            {
                if (Instance != null || Implementation == null)
                {
                    return Instance;
                }
                if (!singleton)
                {
                    return container.Construct(Implementation);
                }
                lock (singletonLock)
                {
                    if (Instance == null)
                    {
                        Instance = container.Construct(Implementation);
                    }
                    return Instance;
                }
            }
        }
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type)
            : base("Unable to resolve type: " + type.FullName)
        {
        }

        public TinyIoCResolutionException(Type type, Exception innerException)
            : base("Unable to resolve type: " + type.FullName, innerException)
        {
        }
    }
}

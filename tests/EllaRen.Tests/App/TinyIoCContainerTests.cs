/*
 * Exercises the container's constructor injection, singleton lifetime and re-registration for one
 * interface.
 */
using TinyIoC;
using Xunit;

namespace EllaRen.Tests.AppTests
{
    public class TinyIoCContainerTests
    {
        interface IClock { }
        /// <summary>
        /// Built counts constructor calls, so the test can see when and how often the singleton is
        /// made. It is static and so shared by every Clock, including the one built by hand below.
        /// </summary>
        class Clock : IClock { public static int Built; public Clock() => Built++; }
        class OtherClock : IClock { }
        class Screen { public IClock Clock; public Screen(IClock clock) => Clock = clock; }

        [Fact]
        public void InjectsConstructorParametersBuildsSingletonsOnceAndLetsLaterRegistrationsWin()
        {
            var container = new TinyIoCContainer();
            container.Register<Screen>();
            container.Register<IClock, Clock>().AsSingleton();
            // Registering as a singleton builds nothing yet; the instance is made on the first
            // resolve.
            Assert.Equal(0, Clock.Built);

            // The generic and the Type-based resolve each give a new Screen, and both share the
            // one Clock.
            var first = container.Resolve<Screen>();
            var second = (Screen)container.Resolve(typeof(Screen));
            Assert.IsType<Clock>(first.Clock);
            Assert.NotSame(first, second);
            Assert.Same(first.Clock, second.Clock);
            Assert.Equal(1, Clock.Built);

            // A later registration for IClock replaces the earlier one for the next resolve,
            // whether it is given by type or as an existing instance.
            container.Register(typeof(IClock), typeof(OtherClock));
            Assert.IsType<OtherClock>(container.Resolve<Screen>().Clock);
            var instance = new Clock();
            container.Register<IClock>(instance);
            Assert.Same(instance, container.Resolve<Screen>().Clock);
        }
    }
}

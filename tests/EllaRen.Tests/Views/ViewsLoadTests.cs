/*
 * Smoke-tests the UI by building the app and each view type once on the host's main thread. Every
 * failure is collected rather than stopping at the first, and the test asserts that none failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaRen.Tests.Jobs;
using EllaRen.Tests.Storage;
using Xamarin.Forms;
using Xunit;

namespace EllaRen.Tests.Views
{
    [Collection(DataFolder.Name)]
    public class ViewsLoadTests
    {
        /// <summary>
        /// App, then every page, template, partial, popup and custom view under EllaRen.Views that
        /// has a parameterless constructor, and every resource dictionary, each created on the
        /// host's main thread.
        /// </summary>
        [Fact]
        public void AppAndEveryViewLoad()
        {
            DataFolder.UseNew();
            var failures = AppSession.Host.MainThread.Invoke(() =>
            {
                var failed = new List<string>();
                // Activator.CreateInstance wraps a constructor's exception in
                // TargetInvocationException, so the inner exception is recorded when there is one.
                void Create(string name, Func<object> create)
                {
                    try { create(); }
                    catch (Exception ex) { failed.Add($"{name}: {ex.InnerException ?? ex}"); }
                }

                Create(nameof(App), () => new App());
                // Views must be bindable objects under the namespace, while resource dictionaries
                // qualify from any namespace. Abstract types and types without a parameterless
                // constructor are skipped.
                var viewTypes = typeof(App).Assembly.GetTypes().Where(type =>
                    (type.Namespace != null && type.Namespace.StartsWith("EllaRen.Views") && typeof(BindableObject).IsAssignableFrom(type)
                        || typeof(ResourceDictionary).IsAssignableFrom(type)) &&
                    !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null);
                foreach (var type in viewTypes)
                {
                    Create(type.FullName, () => Activator.CreateInstance(type));
                }
                return failed;
            });

            Assert.Empty(failures);
        }
    }
}

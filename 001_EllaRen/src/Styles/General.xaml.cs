/*
 * Builds a shared style dictionary by merging the font, implicit-style and explicit-style
 * dictionaries and adding named colors and sizes, but parses the markup instead when a runtime
 * resource or file provider is available.
 */
using System;
using System.Reflection;
using Xamarin.Forms.Xaml;

// Styles/General.xaml, which the themes merge, is this class: its dictionary is built in code.
[assembly: XamlResourceId("EllaRen.Styles.General.xaml", "Styles/General.xaml", typeof(EllaRen.Styles.General))]

namespace EllaRen.Styles {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    [XamlFilePath ("Styles\\General.xaml")]
    public partial class General : Xamarin.Forms.ResourceDictionary {
        public General () {
            this.InitializeComponent ();
        }
        
        /// <summary>
        /// QuaderioBlue reuses the CabmanBlue color object, so both keys resolve to the same value.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery{AssemblyName = typeof(global::EllaRen.Styles.General).GetTypeInfo().Assembly.GetName(), ResourcePath = "Styles/General.xaml", Instance = this})) {
                this.__InitComponentRuntime();
                return;
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                this.__InitComponentRuntime();
                return;
            }
            Xamarin.Forms.ResourceDictionary fonts, implicitStyles, explicitStyles;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(fonts = new global::Xamarin.Forms.ResourceDictionary(), new global::System.Uri("Styles\\General.xaml;assembly=EllaRen", global::System.UriKind.RelativeOrAbsolute), 43, 10);
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(implicitStyles = new global::Xamarin.Forms.ResourceDictionary(), new global::System.Uri("Styles\\General.xaml;assembly=EllaRen", global::System.UriKind.RelativeOrAbsolute), 44, 10);
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(explicitStyles = new global::Xamarin.Forms.ResourceDictionary(), new global::System.Uri("Styles\\General.xaml;assembly=EllaRen", global::System.UriKind.RelativeOrAbsolute), 45, 10);
            var white = new global::Xamarin.Forms.Color(1.0000000000000000, 1.0000000000000000, 1.0000000000000000, 1.0000000000000000);
            var lightGrey = new global::Xamarin.Forms.Color(0.9137254953384399, 0.9137254953384399, 0.9137254953384399, 1.0000000000000000);
            var unselectedGrey = new global::Xamarin.Forms.Color(0.9215686321258545, 0.9215686321258545, 0.9215686321258545, 1.0000000000000000);
            var grey = new global::Xamarin.Forms.Color(0.8470588326454163, 0.8470588326454163, 0.8470588326454163, 1.0000000000000000);
            var placeholderGrey = new global::Xamarin.Forms.Color(0.8196078538894653, 0.8196078538894653, 0.8392156958580017, 1.0000000000000000);
            var mediumGrey = new global::Xamarin.Forms.Color(0.7490196228027344, 0.7490196228027344, 0.7490196228027344, 1.0000000000000000);
            var mediumGrey2 = new global::Xamarin.Forms.Color(0.6117647290229797, 0.6117647290229797, 0.6117647290229797, 1.0000000000000000);
            var darkGrey = new global::Xamarin.Forms.Color(0.20000000298023224, 0.1882352977991104, 0.1921568661928177, 1.0000000000000000);
            var greyLineColor = new global::Xamarin.Forms.Color(0.43921568989753723, 0.43921568989753723, 0.43921568989753723, 1.0000000000000000);
            var black = new global::Xamarin.Forms.Color(0.0000000000000000, 0.0000000000000000, 0.0000000000000000, 1.0000000000000000);
            var cabmanBlue = new global::Xamarin.Forms.Color(0.0000000000000000, 0.5529412031173706, 0.9372549057006836, 1.0000000000000000);
            var lightBlue = new global::Xamarin.Forms.Color(0.6274510025978088, 0.8235294222831726, 0.9607843160629272, 1.0000000000000000);
            var errorRed = new global::Xamarin.Forms.Color(1.0000000000000000, 0.0313725508749485, 0.0000000000000000, 1.0000000000000000);
            var warningRed = new global::Xamarin.Forms.Color(1.0000000000000000, 0.2235294133424759, 0.2235294133424759, 1.0000000000000000);
            var highlightYellow = new global::Xamarin.Forms.Color(0.9450980424880981, 0.8196078538894653, 0.0000000000000000, 1.0000000000000000);
            var titleTextSize = 18.0000000000000000;
            var bodyTextSize = 16.0000000000000000;
            var smallTextSize = 16.0000000000000000;
            var largeTextSize = 20.0000000000000000;
            var tinyTextSize = 14.0000000000000000;
            var cardViewLabelTextSize = 18.0000000000000000;
            var menuItemIconSize = 22.0000000000000000;
            var menuItemTextSize = 18.0000000000000000;
            var chatAvatarSize = 20.0000000000000000;
            var timeTextSize = 20.0000000000000000;
            var largeIconSize = 40.0000000000000000;
            global::EllaRen.Styles.General dictionary;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(dictionary = this, new global::System.Uri("Styles\\General.xaml;assembly=EllaRen", global::System.UriKind.RelativeOrAbsolute), 2, 2);
            global::System.Uri source;
            fonts.SetAndLoadSource(
              source = new global::System.Uri("Fonts.xaml", global::System.UriKind.RelativeOrAbsolute),
              "Styles/Fonts.xaml", typeof(global::EllaRen.Styles.General).GetTypeInfo().Assembly, new global::Xamarin.Forms.Xaml.XmlLineInfo(43, 29)
            );
            fonts.Source = source;
            dictionary.MergedDictionaries.Add(fonts);
            implicitStyles.SetAndLoadSource(
              source = new global::System.Uri("ImplicitStyles.xaml", global::System.UriKind.RelativeOrAbsolute),
              "Styles/ImplicitStyles.xaml", typeof(global::EllaRen.Styles.General).GetTypeInfo().Assembly, new global::Xamarin.Forms.Xaml.XmlLineInfo(44, 29)
            );
            implicitStyles.Source = source;
            dictionary.MergedDictionaries.Add(implicitStyles);
            explicitStyles.SetAndLoadSource(
              source = new global::System.Uri("ExplicitStyles.xaml", global::System.UriKind.RelativeOrAbsolute),
              "Styles/ExplicitStyles.xaml", typeof(global::EllaRen.Styles.General).GetTypeInfo().Assembly, new global::Xamarin.Forms.Xaml.XmlLineInfo(45, 29)
            );
            explicitStyles.Source = source;
            dictionary.MergedDictionaries.Add(explicitStyles);
            dictionary.Add(
              "White", white
            );
            dictionary.Add(
              "LightGrey", lightGrey
            );
            dictionary.Add(
              "UnselectedGrey", unselectedGrey
            );
            dictionary.Add(
              "Grey", grey
            );
            dictionary.Add(
              "PlaceholderGrey", placeholderGrey
            );
            dictionary.Add(
              "MediumGrey", mediumGrey
            );
            dictionary.Add(
              "MediumGrey2", mediumGrey2
            );
            dictionary.Add(
              "DarkGrey", darkGrey
            );
            dictionary.Add(
              "GreyLineColor", greyLineColor
            );
            dictionary.Add(
              "Black", black
            );
            dictionary.Add(
              "CabmanBlue", cabmanBlue
            );
            dictionary.Add(
              "LightBlue", lightBlue
            );
            dictionary.Add(
              "QuaderioBlue", cabmanBlue
            );
            dictionary.Add(
              "ErrorRed", errorRed
            );
            dictionary.Add(
              "WarningRed", warningRed
            );
            dictionary.Add(
              "HighlightYellow", highlightYellow
            );
            dictionary.Add(
              "TextSizeTitle", titleTextSize
            );
            dictionary.Add(
              "TextSizeBody", bodyTextSize
            );
            dictionary.Add(
              "TextSizeSmall", smallTextSize
            );
            dictionary.Add(
              "TextSizeLarge", largeTextSize
            );
            dictionary.Add(
              "TextSizeTiny", tinyTextSize
            );
            dictionary.Add(
              "TextSizeCardViewLabel", cardViewLabelTextSize
            );
            dictionary.Add(
              "MenuItemIconSize", menuItemIconSize
            );
            dictionary.Add(
              "MenuItemText", menuItemTextSize
            );
            dictionary.Add(
              "ChatAvatarIconSize", chatAvatarSize
            );
            dictionary.Add(
              "TimeLabelSize", timeTextSize
            );
            dictionary.Add(
              "LargeIconSize", largeIconSize
            );
        }
        /// <summary>
        /// Used only by the two early-return checks.
        /// </summary>
        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::EllaRen.Styles.General));
        }
    }
}

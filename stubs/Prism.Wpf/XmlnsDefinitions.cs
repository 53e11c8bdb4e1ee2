// Maps the XAML namespace the views write for Prism (http://prismlibrary.com/) to the CLR namespaces of this
// stand-in whose types views use: region hosts, the view-model locator and the interaction request popup.
[assembly: System.Windows.Markup.XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://prismlibrary.com/", "Prism.Interactivity.InteractionRequest")]

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SYDENOR.Interop.RPC.InterfaceGenerator.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Converter_MakeAbsolute_Cannot_extract_directory_from_source_file {
            get {
                return ResourceManager.GetString("Converter_MakeAbsolute_Cannot_extract_directory_from_source_file", resourceCulture);
            }
        }

        public static string Generator_Generate_This_method_requires_to_build_a_new_module_ {
            get {
                return ResourceManager.GetString("Generator_Generate_This_method_requires_to_build_a_new_module_", resourceCulture);
            }
        }
        
        public static string LicenseTypePointer_ToString_Type_not_recognized_ {
            get {
                return ResourceManager.GetString("LicenseTypePointer_ToString_Type_not_recognized_", resourceCulture);
            }
        }

        public static byte[] fennoren {
            get {
                object obj = ResourceManager.GetObject("fennoren", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static string TransformationParameters_ResolveProperty_Type_info_cannot_be_resolved__ {
            get {
                return ResourceManager.GetString("TransformationParameters_ResolveProperty_Type_info_cannot_be_resolved__", resourceCulture);
            }
        }
    }
}

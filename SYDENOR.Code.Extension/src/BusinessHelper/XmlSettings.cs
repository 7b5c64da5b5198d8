/*
 * Stores one settings object per type and optional name as an XML file in the program's
 * application-data folder. Writing serialises the object with XmlSerializer, overwriting any
 * earlier file. Reading deserialises it, but a missing or unreadable file silently yields a fresh
 * default. The non-generic class only forwards, so callers can omit the type argument when
 * writing.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.AssemblyHelper;

namespace SYDENOR.Code.Extension.BusinessHelper
{
    //simple wrapper, so Type-Inference can do a better job:
    public static class XmlSettings
    {
        public static void WriteToAppData<TSettings>( TSettings settings, [CanBeNull] string nameOrGlobal = null ) where TSettings : new() { XmlSettings<TSettings>.WriteToAppData(settings, nameOrGlobal); }
        
        public static TSettings ReadFromAppData<TSettings>( [CanBeNull] string nameOrGlobal = null ) where TSettings : new() { return XmlSettings<TSettings>.ReadFromAppData(nameOrGlobal); }
    }
    
    public static class XmlSettings<TSettings> where TSettings : new()
    {
        /// <summary>
        /// The file name is the type's full name, the settings name or "global", and ".xml". For
        /// example, type My.Options with no name gives "My.Options.global.xml".
        /// </summary>
        private static string AppDataFilePath( [CanBeNull] string nameOrGlobal ) { return Path.Combine(AssemblyEx.AppDataProgramFolder, string.Format("{0}.{1}.xml", typeof(TSettings).FullName ?? typeof(TSettings).ToString(), nameOrGlobal ?? "global")); }

        public static void WriteToAppData( TSettings settings, [CanBeNull] string nameOrGlobal = null )
        {
            // FileMode.Create replaces any existing file, so each write fully rewrites the stored
            // settings.
            string appDataFile = AppDataFilePath(nameOrGlobal);
            
            //Workaround : XmlSerializer does crash, if it doesn't get a full rooted file path ...
            using (FileStream fileStream = GetStream(FileMode.Create, appDataFile) )
                GetSerializer().Serialize(fileStream, settings);
        }
        
        private static XmlSerializer GetSerializer() { return new XmlSerializer(typeof(TSettings)); }
        
        [SuppressMessage("ReSharper", "CatchAllClause")]
        public static TSettings ReadFromAppData( [CanBeNull] string nameOrGobal = null )
        {
            string appDataFile = AppDataFilePath(nameOrGobal);
            try
            {
                // When the file is missing, no exception occurs and control falls through to the
                // default value below.
                if ( File.Exists(appDataFile) )
                
                    //Workaround : XmlSerializer does crash, if it doesn't get a full rooted file path ...
                    using ( FileStream fileStream = GetStream(FileMode.Open, appDataFile) )
                    using ( XmlReader reader = XmlReader.Create(fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }) )
                        return (TSettings)GetSerializer().Deserialize(reader);
            }
            catch (System.Exception) {} //ignore errors when reading in data - we can't do better and return default ...
            
            // For a value type, default is non-null and is returned as is. For a reference type,
            // default is null, so a new instance from the parameterless constructor is returned
            // instead.
            return default(TSettings) != null ? default(TSettings) : new TSettings();
        }
        
        private static FileStream GetStream( FileMode mode, string file ) { return new FileStream(file, mode); }
    }
}

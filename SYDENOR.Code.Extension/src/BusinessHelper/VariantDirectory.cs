using System;
using System.IO;
using SYDENOR.Code.Extension.EnumHelper;

namespace SYDENOR.Code.Extension.BusinessHelper
{
    /// <summary>
    ///   A directory holding one sub-directory per variant (e.g. per language), named after the selector.
    /// </summary>
    public class VariantDirectory<TSelector>
    {
        private readonly DirectoryInfo _directory;

        public VariantDirectory(DirectoryInfo directory)
        {
            if (directory == null)
                throw new ArgumentNullException("directory");
            _directory = directory;
        }

        public DirectoryInfo Directory
        {
            get { return _directory; }
        }

        /// <summary>
        ///   The sub-directory of the variant (created when missing); an enum selector is named by its first declared name.
        /// </summary>
        public DirectoryInfo this[TSelector selector]
        {
            get
            {
                var asEnum = (object)selector as Enum;
                return _directory.CreateSubdirectoryIfNotExist(asEnum != null ? asEnum.ToStableName() : selector.ToString());
            }
        }

        public static implicit operator VariantDirectory<TSelector>(DirectoryInfo directory)
        {
            return directory == null ? null : new VariantDirectory<TSelector>(directory);
        }

        public override string ToString()
        {
            return _directory.FullName;
        }
    }
}

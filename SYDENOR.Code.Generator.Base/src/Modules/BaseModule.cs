using System;                      // DateTime
using System.Collections.Generic;  // IList, IEnumerable
using System.Linq;
using System.IO;                   // TextWriter, Path, DirectoryInfo
using System.Text;                 // Encoding

using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Code.Extension.EnvironmentHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;


namespace SYDENOR.Code.Generator.Base.Modules 
{
	/// <summary>
	/// Describes a single compilation unit source file.
	/// </summary>
	/// <remarks>
	/// <para>
	///   Basically, this class describes one file that is containing compilable source code, 
	///   like 'C#', 'C++', 'Borland Pascal' or 'Delphi'. In this object the user can select 
	///   <list type="bullet">
	///   <listheader>File specific settings, that is</listheader>
	///     <item>the type of language, </item>
	///     <item>the type of line-comments prefix, </item>
	///     <item>the file-extension </item>
	///     <item>the compilation unit's directives (that don't must be understood by the generator explicitly) </item>
	///     <item>the path where the file is written to</item>
	///   </list></para>
	/// </remarks>
	public abstract class BaseModule : BaseMultiLine, IGenModule
	{
	    protected BaseModule(string id, string ext, string company)
				: base(id, false)
		{
            // Extension is appended to the identifier unchanged, so "Unit1" with ".pas" gives the
            // file name "Unit1.pas".
            Extension = ext;
            Company = company;

            ModuleDirectives = new List<IGenDirective>();
		}


        /// <summary>
        /// This prefix starts every header line. With "//" the first line reads "// FILE: ..."
        /// followed by the full path.
        /// </summary>
        protected abstract string LineCommentPrefix
        {
            get;
        }



        /// <summary>
        /// Gets the company that owns the copyright.
        /// </summary>
        /// <value>The company.</value>
        public string Company
        {
            get;
            private set;
        }

        public IList<IGenDirective> ModuleDirectives
        {
            get;
            private set;
        }


		/// <summary>
		/// Oncluding namespace with businessobject type declarations.
		/// </summary>
		public IGenNamespace Namespace { get; set; }

        public string Extension
        {
			get;
			private set;
        }



		/// <summary>
		/// Gets or sets the file output dircetory.
		/// </summary>
		/// <remarks>
		///     It must not ends in '<c>\</c>' 
		/// </remarks>
		/// <value>The file output directory.</value>
		public string Directory { get; set; }

		/// <summary>
		/// fileName = businessObject.Name + this.Extension
		/// </summary>
		/// <value>The name of the file.</value>
        public string FileName { get { return Identifier + Extension; } }


        /// <summary>
        /// Returns an array of strings containing the filecontent without any content check.
        /// </summary>
        public override IEnumerable<IGenLine> Lines(int indent)
        {
			// Namespace must be set before Lines or Write are called; a null Namespace fails here.
			return Namespace.Lines(indent);
        }

		
		/// <summary>
		/// Consists file name without (fuly qualified) path component.
		/// </summary>
		public override string ToString() { return FileName; }



		/// <summary>
		/// Writes the generated file to the output directory.
		/// </summary>
		public void Write()
		{
			// A relative Directory is resolved against the current working directory, and that
			// directory must already exist.
			string fileName = Path.Combine(new DirectoryInfo(Directory).FullName, this.FileName);
			// FileMode.Create overwrites an existing file. Encoding.UTF8 writes a byte order mark
			// at the start.
			using (StreamWriter writer = new StreamWriter(new FileStream(fileName, FileMode.Create), Encoding.UTF8))
			{
                writer.WriteLine(LineCommentPrefix + " FILE: {0}", fileName);
                // The timestamp changes on every run, so two generations of the same input always
                // differ in this line.
                writer.WriteLine(LineCommentPrefix + " AUTOMATICALLY GENERATED ON: {0} UTC", DateTime.UtcNow);

                string ruler = LineCommentPrefix + "-".Repeat(80);
                writer.WriteLine(ruler);

                writer.WriteLine(LineCommentPrefix + @" <copyright file=""{0}"" company=""{1}"">" + Environment.NewLine +
                    LineCommentPrefix + @"       Copyright (c) {2} {1}. All rights reserved." + Environment.NewLine +
                    LineCommentPrefix + @" </copyright>", FileName, Company, new DateTime(2010, 2, 15).CopyrightYear());

                writer.WriteLine(ruler);

                writer.WriteLine(LineCommentPrefix + " Module-wide Directives:");
                foreach (IGenDirective directive in ModuleDirectives)
                { writer.WriteLine(directive.Directive); }

                writer.WriteLine(ruler);

                // The body starts at indent 0, and null lines are dropped instead of written as
                // empty lines.
                foreach (string line in Lines(0)
                    .Where(line => line != null)
                    .Select(line => line.ReplaceIndentation()))
                { writer.WriteLine(line); }
			}
		}
    }
}

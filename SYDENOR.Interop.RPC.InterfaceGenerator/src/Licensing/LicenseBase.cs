/*
 * Base for license kinds. It holds the license info, a validity flag fixed at construction, and an
 * optional set of project GUIDs that the license is limited to.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing {
  using System;
  using System.Collections.Generic;
  using Code.Extension.CollectionsHelper;
  using JetBrains.Annotations;

  
  public abstract class LicenseBase {
    [NotNull] private readonly LicenseInfoClass _info;
    private readonly bool _valid;
    [CanBeNull] private readonly IReadOnlySet<Guid> _restrictedToProjects;

    protected LicenseBase(LicenseInfoClass info, bool isValid, IEnumerable<Guid> restrictedToProjects = null) {
      _info = info;
      _valid = isValid;
      // A null list means the license has no project restriction.
      _restrictedToProjects = restrictedToProjects == null ? null : restrictedToProjects.AsReadOnlySet();
    }

    [NotNull]
    public LicenseInfoClass LicenseInfo {
      get {
        return _info;
      }
    }

    public bool IsValid {
      get {
        return _valid;
      }
    }

    public bool IsValidForProject(Guid project) {
      // For example, a valid license with no set or an empty set accepts any project, and with a
      // non-empty set it accepts only the listed projects; an invalid license accepts none.
      return IsValid && (_restrictedToProjects == null || _restrictedToProjects.Count == 0 || _restrictedToProjects.Contains(project));
    }


    protected static bool ValidateStatic(LicenseInfoClass licenseInfo, Type type) {
      // True only when the type named in the info, cast to Type, is exactly the concrete license
      // type passed in.
      return (Type)licenseInfo.LicenseType == type;
    }
  }
}

/// <summary>
/// Builds folder locations for generated assets from one project root. Each name ending in Root is
/// projectRoot joined with a folder chain and a trailing slash, while each name ending in Path
/// starts with "Assets/" and has no trailing slash. Prefabs and Characters sit under the Resources
/// folder; Sprites, Sections and Components sit under Res. Example with projectRoot "/proj":
/// SpritesRoot is "/proj/Res/Sprites/", SpritesPath is "Assets/Res/Sprites", and
/// GetPrefabSectionRoot("Intro") is "/proj/Resources/Prefabs/Intro" with no trailing slash. The
/// root is fixed at construction, and nothing here checks that the folders exist.
/// </summary>
public class AutomatorContext
{
    string projectRoot;

    string resourcesDirname = "Resources";
    string resDirname = "Res";

    string spritesDirname = "Sprites";
    string sectionsDirname = "Sections";
    string prefabsDirname = "Prefabs";
    string charactersDirname = "Characters";
    string componentsDirname = "Components";

    public AutomatorContext(string projectRoot)
    {
        this.projectRoot = projectRoot;
    }

    public string ProjectRoot
    {
        get
        {
            return projectRoot;
        }
    }

    #region ResourcesSubfolders
    public string ResourcesRoot
    {
        get
        {
            return projectRoot + "/" + resourcesDirname + "/";
        }
    }

    public string ResourcesPath
    {
        get
        {
            return "Assets/" + resourcesDirname;
        }
    }

    public string ResRoot
    {
        get
        {
            return projectRoot + "/" + resDirname + "/";
        }
    }

    public string ResPath
    {
        get
        {
            return "Assets/" + resDirname;
        }
    }

    public string SpritesRoot
    {
        get
        {
            return ResRoot + spritesDirname + "/";
        }
    }

    public string SpritesPath
    {
        get
        {
            return ResPath + "/" + spritesDirname;
        }
    }

    public string SectionsRoot
    {
        get
        {
            return ResRoot + sectionsDirname + "/";
        }
    }

    public string SectionsPath
    {
        get
        {
            return ResPath + "/" + sectionsDirname;
        }
    }

    public string PrefabsRoot
    {
        get
        {
            return ResourcesRoot + prefabsDirname + "/";
        }
    }

    public string PrefabsPath
    {
        get
        {
            return ResourcesPath + "/" + prefabsDirname;
        }
    }

    public string CharactersRoot
    {
        get
        {
            return ResourcesRoot + charactersDirname + "/";
        }
    }

    public string CharactersPath
    {
        get
        {
            return ResourcesPath + "/" + charactersDirname;
        }
    }

    public string GetPrefabSectionRoot(string sectionName)
    {
        return PrefabsRoot + sectionName;
    }

    #endregion

    public string GetSectionRoot(string sectionName)
    {
        return SectionsRoot + sectionName;
    }

    #region ComponentSubfolders
    public string ComponentsPath
    {
        get
        {
            return ResPath + "/" + componentsDirname;
        }
    }

    public string ComponentsRoot
    {
        get
        {
            return ResRoot + componentsDirname + "/";
        }
    }
    #endregion
}

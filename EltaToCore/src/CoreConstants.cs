namespace EltaTo.Core

{
    /// <summary>
    /// Separate set of addresses on the same base; CategoryList and CategoryInfo here name
    /// different scripts than in EltaToApiUrls.
    /// </summary>
    public static class CoreConstants
    {
        public static readonly string URLBase = "http://www.football-app.example/";
        public static readonly string CategoryList = URLBase+"json_categorias.php";
        public static readonly string CategoryInfo = URLBase+"ver_json.php";
        
    }
}

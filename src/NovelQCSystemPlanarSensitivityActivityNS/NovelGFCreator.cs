/*
 * Factory that advertises one supported class name and builds the matching activity on request;
 * callers read names from GFClassList and pass one to CreateObject.
 */
namespace NovelQCSystemPlanarSensitivityActivityNS
{
    class NovelGFCreator : NovelGeneralCreatorNS.INovelGeneralCreator
    {

        string[] SupportClassNames = { nameof(NovelQCSystemPlanarSensitivityActivity) };

        /////////////////////////////////////////////////////////////////////////
        //接口函数
        public string[] GFClassList
        {
            get { return SupportClassNames; }
            // Assignments are ignored, so the list stays the single built-in name.
            set { }
        }

        public object CreateObject(string strClassName)
        {
            object ob = null;
            switch (strClassName)
            {
                case nameof(NovelQCSystemPlanarSensitivityActivity):
                    ob = new NovelQCSystemPlanarSensitivityActivity();
                    break;
                // Any other name, including null, falls through here and the method returns null.
                default:
                    
                    break;
            }
            return ob;
        }
    }
}

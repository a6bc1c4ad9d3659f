/*
 * Entry point that returns a new planar sensitivity activity creator on each call.
 */
namespace NovelGeneralFactoryNS
{
    public class DllMain
    {
        
        public NovelGeneralCreatorNS.INovelGeneralCreator CreateGFCreator()
        {
            return new NovelQCSystemPlanarSensitivityActivityNS.NovelGFCreator();
        }
    }
}

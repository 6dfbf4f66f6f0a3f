/*
 * Values the QuariTo component copies from its fields and passes to QuariToSettings.SetSettings.
 */
namespace PelteTra.Unity.Api
{
    public class QuariToInitSettings
    {
        public string apiKey = string.Empty;
        public bool isDebug = false;
    }

}

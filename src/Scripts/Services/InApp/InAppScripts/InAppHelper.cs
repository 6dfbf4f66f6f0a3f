namespace GALMEZA.Services.InApp
{
    public static class InAppHelper
    {
        /// <summary>
        /// The coins a product gives, read from its id and title.
        /// </summary>
        public static int GetValue(UM_InAppProduct product)
        {
            // Delegates to InAppListener, so both read product values the same way.
            return InAppListener.GetValue(product);
        }
    }
}

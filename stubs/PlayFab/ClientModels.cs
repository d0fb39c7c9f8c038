// Stand-in for the PlayFab SDK's PlayFab.ClientModels (request data only; nothing is sent).
namespace PlayFab.ClientModels
{
    public class GetStoreItemsRequest
    {
        public string CatalogVersion;
        public string StoreId;
    }
}

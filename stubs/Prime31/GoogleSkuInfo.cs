// Stand-in for Prime31's GoogleSkuInfo: a product's store listing; the scripts only count the listings, so it has no members.
public class GoogleSkuInfo
{
}

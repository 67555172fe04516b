// Stand-in for Prime31's GoogleSkuInfo: a product's store listing (no listing is ever answered here, so it has no members).
public class GoogleSkuInfo
{
}

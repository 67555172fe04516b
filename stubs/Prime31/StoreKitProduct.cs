// Stand-in for Prime31's StoreKitProduct (iOS StoreKit): a product listing, held only in a list nobody fills here.
public class StoreKitProduct
{
}

// A view that shows a store product and tells which one.
public interface IStoreProductView
{
	AbstractProductData GetViewProductData();
}

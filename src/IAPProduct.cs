/*
 * Copies a Google SKU's id, title, price and description into properties and formats them as one
 * line of text.
 */
using UnityEngine;

public class IAPProduct
{
    // Example:  com.unity3d.unityiap.unityiapdemo.100gems
    private string _productId;

    // Example: "UnityIAPDemo 100 gem pack"
    private string _title;

    // Example: "$1.99"
    private string _price;

    // Example: "Gives the player 100 gems which can be used in Store to pruchase pickaxes"
    private string _description;

    /// <summary>
    /// All four values are set only here, because the property setters are private.
    /// </summary>
    public IAPProduct(GoogleSkuInfo skuInfo)
    {
        productId = skuInfo.productId;
        title = skuInfo.title;
        price = skuInfo.price;
        description = skuInfo.description;
    }

    public string productId
    {
        get { return _productId; }
        private set { _productId = value; }
    }

    public string title
    {
        get { return _title; }
        private set { _title = value; }
    }

    public string price
    {
        get { return _price; }
        private set { _price = value; }
    }

    public string description
    {
        get { return _description; }
        private set { _description = value; }
    }

    public override string ToString()
    {
        // Produces text such as "[IAPProduct[: productId: x, title: y, price: $1.99, description:
        // z]".
        return string.Format("[IAPProduct[: productId: {0}, title: {1}, price: {2}, description: {3}]",
                             productId, title, price, description);
    }
}

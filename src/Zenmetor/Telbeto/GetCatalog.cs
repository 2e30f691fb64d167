using System;
using System.Collections.Generic;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Represents a product in the Catalog.
    /// </summary>
    public class CatalogProduct
    {
        /// <summary>
        /// Stores the data array reference without copying it.
        /// </summary>
        public CatalogProduct(string name, int basePrice, string basePriceCurrency, int currentPrice, string currentPriceCurrency, byte[] data, int customOrder)
        {
            this.name = name;
            this.basePrice = basePrice;
            this.basePriceCurrency = basePriceCurrency;
            this.currentPrice = currentPrice;
            this.currentPriceCurrency = currentPriceCurrency;
            this.data = data;
            this.customOrder = customOrder;
        }

        // default constructor needed for JSON deserialization
        public CatalogProduct()
        {

        }

        /// <summary>
        /// Name of the product.
        /// </summary>
        public string name
        {
            get;
            set;
        }

        /// <summary>
        /// Base price of the product (in cents).
        /// </summary>
        public int basePrice
        {
            get;
            set;
        }

        /// <summary>
        /// Currency of the base price.
        /// </summary>
        public string basePriceCurrency
        {
            get;
            set;
        }

        /// <summary>
        /// The current price of the product (in cents).
        /// The current price can be different from the base price if the item has in-game credits (discounts).
        /// </summary>
        public int currentPrice
        {
            get;
            set;
        }

        /// <summary>
        /// Currency of the current price.
        /// E.g. USD for dollars or CAD for Canadian dollars.
        /// </summary>
        public string currentPriceCurrency
        {
            get;
            set;
        }

        /// <summary>
        /// Byte array associated with this item. Used for storing customer data.
        /// </summary>
        public byte[] data
        {
            get;
            set;
        }

        /// <summary>
        /// The order of this catalog product relative to other catalog products that share the same base catalog name.
        /// </summary>
        public int customOrder
        {
            get;
            set;
        }

        /// <summary>
        /// data shows only its type name here, and the block does not end in a newline;
        /// GetCatalogResponse adds one after each product.
        /// </summary>
        public override string ToString()
        {
            string retval = "    name: " + this.name +
                            "\n    basePrice: " + this.basePrice +
                            "\n    basePriceCurrency: " + this.basePriceCurrency +
                            "\n    currentPrice: " + this.currentPrice +
                            "\n    currentPriceCurrency: " + this.currentPriceCurrency +
                            "\n    data: " + this.data +
                            "\n    customOrder: " + this.customOrder;

            return retval;
        }
    }

    /// <summary>
    /// GetCatalog
    /// </summary>
    public class GetCatalogRequest : AbstractGluonMessage
    {
        /// <summary>
        /// Create a GetCatalogRequest.
        /// </summary>
        /// <param name="baseCatalogName">Name of the product catalog to select all products from, should not be null</param>
        /// <param name="variantCatalogNames">Optional - Filter all products by this list of variant names if set. Otherwise, catalog will be fetched for all variants.</param>
        /// <param name="sorting">Optional - Sorting order for products</param>
        /// <param name="pageIndex">Page number</param>
        /// <param name="productsPerPage">Maximum products returned from a single call</param>
        public GetCatalogRequest(string baseCatalogName, List<string> variantCatalogNames, List<CatalogSort> sorting, int pageIndex, int productsPerPage)
        {
            this.baseCatalogName = baseCatalogName;
            this.variantCatalogNames = variantCatalogNames;
            this.sorting = sorting;
            this.pageIndex = pageIndex;
            this.productsPerPage = productsPerPage;
            this.passthrough = null;
        }

        /// <summary>
        /// Create a GetCatalogRequest.
        /// </summary>
        /// <param name="baseCatalogName">Name of the product catalog to select all products from, should not be null</param>
        /// <param name="variantCatalogNames">Optional - Filter all products by this list of variant names if set. Otherwise, catalog will be fetched for all variants.</param>
        /// <param name="sorting">Optional - Sorting order for products</param>
        /// <param name="pageIndex">Page number</param>
        /// <param name="productsPerPage">Maximum products returned from a single call</param>
        public GetCatalogRequest(string baseCatalogName, List<string> variantCatalogNames, List<CatalogSort> sorting, int pageIndex, int productsPerPage, string passthrough)
        {
            this.baseCatalogName = baseCatalogName;
            this.variantCatalogNames = variantCatalogNames;
            this.sorting = sorting;
            this.pageIndex = pageIndex;
            this.productsPerPage = productsPerPage;
            this.passthrough = passthrough;
        }

        /// <summary>
        /// Leaves baseCatalogName null, which the documentation says the catalog query does not
        /// allow, so it must be set before sending.
        /// </summary>
        public GetCatalogRequest()
        {
            
        }

        /// <summary>
        /// Name of the product catalog to select all products from, should not be null.
        /// </summary>
        public string baseCatalogName
        {
            get;
            set;
        }

        /// <summary>
        /// Filter all products by this list of variant names if set. Otherwise, catalog will be fetched for all variants.
        /// </summary>
        public List<string> variantCatalogNames
        {
            get;
            set;
        }

        /// <summary>
        /// CatalogSort order. More than one sort param can be given to sort multiple fields.
        /// </summary>
        public List<CatalogSort> sorting
        {
            get;
            set;
        }

        /// <summary>
        /// The page number for this result set.
        /// Starts at index 0.
        /// </summary>
        public int pageIndex
        {
            get;
            set;
        }

        /// <summary>
        /// The maximum number of Catalog Products to return on a Page.
        /// </summary>
        public int productsPerPage
        {
            get;
            set;
        }

        public override string ToString()
        {
            string variantCatalogStr = string.Empty, sortStr = string.Empty;
            if (this.variantCatalogNames != null)
            {
                foreach (string catalog in this.variantCatalogNames)
                {
                    variantCatalogStr = variantCatalogStr + catalog + " ";
                }
            }
            // Each CatalogSort is printed through its own ToString.
            if (this.sorting != null)
            {
                foreach (CatalogSort sortTag in this.sorting)
                {
                    sortStr = sortStr + sortTag + " ";
                }
            }

            string retval = "GetCatalogRequest: " +
                            "\n  baseCatalogName: " + this.baseCatalogName +
                            "\n  variantCatalogNames: " + variantCatalogStr +
                            "\n  sorting: " + sortStr +
                            "\n  pageIndex: " + this.pageIndex +
                            "\n  productsPerPage: " + this.productsPerPage +
                            "\n  passthrough: " + this.passthrough;

            return retval;
        }
    }

    /// <summary>
    /// One page of catalog results together with the totals needed to page further.
    /// </summary>
    public class GetCatalogResponse : AbstractGluonResponseMessage
    {
        public GetCatalogResponse()
        {
            
        }

        /// <summary>
        /// List of CatalogProduct objects that make up this Catalog.
        /// </summary>
        public List<CatalogProduct> products
        {
            get;
            set;
        }

        /// <summary>
        /// Zero-indexed Page Number of this subset of the Catalog.
        /// </summary>
        public int pageIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Total number of Pages of Catalog Products.
        /// </summary>
        public int totalNumberOfPages
        {
            get;
            set;
        }

        /// <summary>
        /// Total number of Catalog Products.
        /// </summary>
        public int totalNumberOfProducts
        {
            get;
            set;
        }

        public override string ToString()
        {
            string productStr = string.Empty;
            if (this.products != null)
            {
                foreach (CatalogProduct product in this.products)
                {
                    // Each product block has no trailing newline, so one is added here to keep
                    // products on separate lines.
                    productStr = productStr + product + "\n";
                }
            }

            string retval = "GetCatalogResponse: " +
                            "\n  products: \n" + productStr +
                            "  pageIndex: " + this.pageIndex +
                            "\n  totalNumberOfPages: " + this.totalNumberOfPages +
                            "\n  totalNumberOfProducts: " + this.totalNumberOfProducts +
                            "\n  " + StatusToString();

            return retval;
        }
    }
}

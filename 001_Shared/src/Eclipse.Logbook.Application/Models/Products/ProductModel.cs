/*
 * Maps products between the data layer and a flat model of nine fields. The constructor copies
 * from any IProduct, the static Get methods project Product rows from DataStore into models, and
 * Save writes the model's fields back onto a matching Product entity, adding a new one when none
 * matches.
 */
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Application.Models.Products
{
    public class ProductModel
    {
        /// <summary>
        /// Leaves every property at its default value, for use with object initializers.
        /// </summary>
        public ProductModel()
        {}
        public ProductModel(IProduct product)
        {
            ProductId = product.ProductId;
            Code = product.Code;
            DisplayOrder = product.DisplayOrder;
            Description = product.Description;
            Rate = product.Rate;
            IsPercent = product.IsPercent;
            GlAccount = product.GlAccount;
            IsTaxable = product.IsTaxable;
            LicenseName = product.LicenseName;
        }
        /// <summary>
        /// Filters the projected query by id and returns null when no product matches.
        /// </summary>
        public static ProductModel Get(int productId)
        {
            return Get().FirstOrDefault(each => each.ProductId == productId);
        }
        /// <summary>
        /// The projection is lazy, so no data is read until the query is enumerated, and callers
        /// can still filter or sort it first.
        /// </summary>
        public static IQueryable<ProductModel> Get()
        {
            return DataStore.Get<Product>().Select(product=> new ProductModel
                {
                    ProductId = product.ProductId,
                    Code = product.Code,
                    DisplayOrder = product.DisplayOrder,
                    Description = product.Description,
                    Rate = product.Rate,
                    IsPercent = product.IsPercent,
                    GlAccount = product.GlAccount,
                    IsTaxable = product.IsTaxable,
                    LicenseName = product.LicenseName
                });
        }
        public Product Save()
        {
            var product = Product.Get(ProductId).FirstOrDefault();
            // An id with no match, such as 0 on a new model, adds a fresh Product instead, and the
            // model's ProductId is not copied onto it.
            if(product == null)
                product = DataStore.Add(new Product());
            product.Code = Code;
            product.DisplayOrder = DisplayOrder;
            product.Description = Description;
            product.Rate = Rate;
            product.IsPercent = IsPercent;
            product.GlAccount = GlAccount;
            product.IsTaxable = IsTaxable;
            product.LicenseName = LicenseName;
            return product;
        }

        public int ProductId { get; set; }

        public string LicenseName { get; set; }

        public string Code { get; set; }

        public string DisplayOrder { get; set; }

        public string Description { get; set; }

        public decimal Rate { get; set; }

        public bool IsPercent { get; set; }

        public string GlAccount { get; set; }

        public bool IsTaxable { get; set; }
    }
}

/*
 * Builds and caches the store's products by matching topup options from the payment server against
 * local shop, promotion and membership config, then refines prices with product lists from each
 * payment SDK method. LoadProducts leads to ReLoadProducts, which loads the config, requests the
 * options, builds the three product sets, collects their ids and queries the SDK one method at a
 * time before filtering. The promotion and membership loaders reuse the cached _options,
 * _promotionProducts and _methodsProductList. They therefore expect ReLoadProducts to have
 * finished first. All state lives in static fields shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class Payment
{
    private const string LOG_TAG = "TAG_PAYMENT : ";

    /// <summary>
    /// Topup options from the payment server, narrowed to the channel's payment methods. The
    /// filters and GetTopupOption read this list.
    /// </summary>
    private static List<TopupOption> _options;
    private static MethodsProductList _methodsProductList { get; set; }
    private static List<ShopIap> _shopIapList { get; set; }
    private static List<IapPromotion> _iapPromotionList { get; set; }
    private static IapMembership _iapMembership { get; set; }
    /// <summary>
    /// Shop products keyed by shop IAP id. One key can hold several products, one for each payment
    /// method offering that option.
    /// </summary>
    private static Dictionary<int, List<Product>> _products { get; set; }
    private static List<ShopPromotion> _shopPromotions { get; set; }
    /// <summary>
    /// Products built from topup options and IapPromotion config, keyed by IapPromotion id. They
    /// are the source that ReLoadPromotionProducts copies from for each shop promotion.
    /// </summary>
    private static Dictionary<int, List<PromotionProduct>> _promotionProducts { get; set; }
    /// <summary>
    /// Promotion products keyed by ShopPromotion id. LoadPromotionProducts serves this cache and
    /// narrows it.
    /// </summary>
    private static Dictionary<int, List<PromotionProduct>> _shopPromotionProducts { get; set; }
    /// <summary>
    /// Cleared after each third-party load, so LoadMembershipProduct rebuilds it with SDK prices on
    /// its next call.
    /// </summary>
    private static MembershipProduct _membershipProduct { get; set; }

    /// <summary>
    /// Set to true once the SDK query chain finishes, whatever each SDK call returned.
    /// </summary>
    private static bool _loadThirdPartyProductSuccess;

    /// <summary>
    /// Serves the cache only when it is non-empty, the SDK chain has finished and no reload is
    /// forced. Otherwise it runs the full reload. The callback may run synchronously or later,
    /// depending on the path taken.
    /// </summary>
    public static void LoadProducts(Action<Dictionary<int, List<Product>>> callback, bool forceReload = false)
    {
        if (!Utils.IsEmpty(_products) && _loadThirdPartyProductSuccess && !forceReload)
        {
            callback(_products);
        }
        else
        {
            ReLoadProducts(callback);
        }
    }


    /// <summary>
    /// Order matters here: config first, then the topup options, then the product sets, then the
    /// SDK query. The SDK query needs the product ids built from the options. Every early exit
    /// still invokes the callback, with an empty or partial dictionary.
    /// </summary>
    public static void ReLoadProducts(Action<Dictionary<int, List<Product>>> callback)
    {
        GameChannel gameChannel = GameConfig.Channel;
        String[] paymentMethods = gameChannel.paymentMethods;
        String paymentGateway = gameChannel.paymentGateway;

        // The config is re-read on every reload. A null membership does not stop the load; it only
        // leaves the membership product null.
        _shopIapList = LoadShopIapsFromLocal();
        _iapPromotionList = DataHelper.GetIapPromotion();
        _iapMembership = DataHelper.GetIapMembership();

        if (Utils.IsEmpty(_shopIapList))
        {
            callback(new Dictionary<int, List<Product>>());
            Log.Warn(LOG_TAG, "data from iap_money is empty !");
            return;
        }

        // An empty promotion table ends the whole load, so no shop products are built either.
        if (Utils.IsEmpty(_iapPromotionList))
        {
            callback(new Dictionary<int, List<Product>>());
            Log.Warn(LOG_TAG, "data from iap_promotion is empty !");
            return;
        }

        //从payment服获取TopupOption选项
        LoadTopupOptionsFromPaymentServer(paymentGateway, paymentMethods, (topupOptions) =>
        {
            _options = topupOptions;

            // LoadTopupOptionsFromPaymentServer passes null when the request fails or returns
            // nothing, and that case ends here as well.
            if (Utils.IsEmpty(_options))
            {
                callback(new Dictionary<int, List<Product>>());
                Log.Warn(LOG_TAG, "topupoptions is null or empty!");
                return;
            }

            //过滤shopIap
            _products = FilterTopupOptionShopIap();
            //过虑promotion
            _promotionProducts = FilterTopupOptionIapPromotion();
            // All three sets are built before the SDK request because GetProductIds reads them to
            // build the product id list.
            _membershipProduct = FilterTopupOptionIapMembership();

            // The empty dictionary is passed back as is, so callers get an empty result rather
            // than null.
            if (Utils.IsEmpty(_products))
            {
                callback(_products);
                Log.Warn(LOG_TAG, "shopIap merge topupoptions is null or empty!");
                return;
            }


            //从第三方支付平台获取产品列表
            LoadProductListFromThirdParty(paymentMethods, (dec) =>
            {
                _methodsProductList = dec;
                // Dropping the option-only membership product makes the next LoadMembershipProduct
                // call rebuild it through ReLoadMembershipProduct, which applies the SDK prices.
                _membershipProduct = null;

                // With no SDK data, the unrefined products built from the topup options are
                // returned.
                if (Utils.IsEmpty(_methodsProductList.data))
                {
                    Log.Warn(LOG_TAG, "thirdPartyProductList is empty");
                    callback(_products);
                    return;
                }

                // From here _products holds only products that some SDK method returned.
                _products = FilterThirdPartyProductList();

                callback(_products);
                Log.Debug("过虑第三方产品列表 ======>", JSON.Encode(_products));
            });
        });
    }

    /// <summary>
    /// For each topup option, finds the first active shop IAP with the same id. For example, option
    /// 5 offered through two payment methods puts two products under key 5.
    /// </summary>
    private static Dictionary<int, List<Product>> FilterTopupOptionShopIap()
    {
        Dictionary<int, List<Product>> products = new Dictionary<int, List<Product>>();

        _options.ForEach((topupOption) =>
        {
            foreach (ShopIap shopIap in _shopIapList)
            {
                int optionId = topupOption.gameOptionId;

                if (optionId == shopIap.id)
                {
                    if (!products.ContainsKey(optionId))
                    {
                        products[optionId] = new List<Product>();
                    }

                    // A product that fails to initialize is logged and skipped. Its key stays in
                    // the dictionary even if its list ends up empty.
                    try
                    {
                        Product product = Product.Initialize(topupOption, shopIap);
                        products[optionId].Add(product);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                        Log.Error("Initialize product error whitchtopupOptionId is " + topupOption.gameOptionId);
                    }

                    break;
                }
            }
        });

        return products;
    }

    /// <summary>
    /// Works like FilterTopupOptionShopIap with IapPromotion config. It has no try block, so an
    /// exception from PromotionProduct.Initialize leaves the method.
    /// </summary>
    private static Dictionary<int, List<PromotionProduct>> FilterTopupOptionIapPromotion()
    {
        Dictionary<int, List<PromotionProduct>> promotionProducts = new Dictionary<int, List<PromotionProduct>>();

        _options.ForEach((topupOption) =>
        {
            foreach (IapPromotion iapPromotion in _iapPromotionList)
            {
                int optionId = topupOption.gameOptionId;

                if (optionId == iapPromotion.id)
                {
                    if (!promotionProducts.ContainsKey(optionId))
                    {
                        promotionProducts[optionId] = new List<PromotionProduct>();
                    }

                    PromotionProduct promotionProduct = PromotionProduct.Initialize(topupOption, iapPromotion);
                    promotionProducts[optionId].Add(promotionProduct);
                    break;
                }
            }
        });
        return promotionProducts;
    }

    /// <summary>
    /// Returns the last option matching the membership id, so with several payment methods only one
    /// of them becomes the membership product. Returns null if _iapMembership is null.
    /// </summary>
    private static MembershipProduct FilterTopupOptionIapMembership()
    {
        MembershipProduct membershipProduct = null;

        for (int i = 0; i < _options.Count; i++)
        {
            TopupOption topupOption = _options[i];
            int optionId = topupOption.gameOptionId;

            if (_iapMembership != null && optionId == _iapMembership.id)
            {
                membershipProduct = MembershipProduct.Initialize(topupOption, _iapMembership);
            }
        }

        return membershipProduct;
    }

    /// <summary>
    /// Keeps only products whose productId is listed by an SDK method and whose paymentMethod
    /// equals that method. Matching products take the SDK price and text and are regrouped by
    /// iapId. Since iapId equals the shop IAP id used as the old key, the keys stay the same.
    /// </summary>
    private static Dictionary<int, List<Product>> FilterThirdPartyProductList()
    {
        Dictionary<int, List<Product>> products = new Dictionary<int, List<Product>>();
        //处理第三方支付服务器
        Dictionary<string, ThirdPartyProductList> thirdPartyProductList = _methodsProductList.data;

        Log.Debug("thirdPartyProductList   ====> ", JSON.Encode(thirdPartyProductList));

        foreach (string method in thirdPartyProductList.Keys)
        {
            ThirdPartyProductList productList = thirdPartyProductList[method];

            // Method entries flagged noData are skipped. LoadProductListFromThirdParty already
            // leaves these out, so this guards data from elsewhere.
            if (productList.noData)
            {
                continue;
            }

            Dictionary<string, ThirdProduct> productIds = productList.productList;

            foreach (KeyValuePair<string, ThirdProduct> pair in productIds)
            {
                foreach (KeyValuePair<int, List<Product>> kv in _products)
                {
                    List<Product> ps = kv.Value;
                    foreach (Product product in ps)
                    {
                        Log.Debug("======>", pair.Key, " ", product.productId, " ", productList.method, " ", product.paymentMethod);
                        if (pair.Key == product.productId && productList.method == product.paymentMethod)
                        {
                            ThirdProduct thirdProduct = pair.Value;
                            product.UpdateByThirdParty(thirdProduct);

                            int iapId = product.iapId;

                            if (!products.ContainsKey(iapId))
                            {
                                products[iapId] = new List<Product>();
                            }

                            products[iapId].Add(product);
                            // The break only leaves the current list. The other lists in _products
                            // are still searched for the same SDK product id.
                            break;
                        }
                    }
                }
            }
        }

        return products;
    }

    /// <summary>
    /// Only entries whose CheckActive returns true become products, so inactive shop IAPs never
    /// match a topup option.
    /// </summary>
    public static List<ShopIap> LoadShopIapsFromLocal()
    {
        List<ShopIap> shopIapList = DataHelper.GetShopIaps();

        List<ShopIap> enableShopIap = shopIapList.Where(entry => entry.CheckActive()).ToList();

        return enableShopIap;
    }

    public static void LoadTopupOptionsFromPaymentServer(String paymentGateway, string[] paymentMethods, Action<List<TopupOption>> callback)
    {
        // Stays null unless the response passes CheckResponse and carries options. The callback
        // runs in every case.
        List<TopupOption> topupOptions = null;
        GameService.TopupOptions(paymentGateway, GameData.actor.user.id, (response) =>
        {
            if (GameUtil.CheckResponse(response))
            {
                TopupOptionBoard topupOptionBoard = response.message as TopupOptionBoard;

                if (topupOptionBoard == null || Utils.IsEmpty(topupOptionBoard.options))
                {
                    Log.Warn(LOG_TAG, "topup options is null or empty!");
                }
                else
                {
                    topupOptions = topupOptionBoard.FilterByPayments(paymentMethods);
                }
            }
            else
            {
                Log.Warn(LOG_TAG, "TopupOptions error:", response.error);
            }

            callback(topupOptions);
        });
    }

    /// <summary>
    /// Asks each payment method in turn for its product list and collects the results by method
    /// name. For example, with methods [a, b] it calls a, calls b from a's callback, then calls
    /// back once. Failed calls and noData results are left out without stopping the chain.
    /// </summary>
    public static void LoadProductListFromThirdParty(string[] paymentMethods, Action<MethodsProductList> callback)
    {
        List<string> productIds = GetProductIds();

        Log.Debug("productids =====>", JSON.Encode(productIds));

        MethodsProductList methodsProductList = new MethodsProductList();

        List<string> methods = paymentMethods.ToList();

        // Declared as null first so that the lambda can refer to itself and start the next request
        // from inside the SDK callback.
        Action ProductList = null;
        ProductList = () =>
        {
            // Taking from the front of a copied list keeps the requests in configuration order and
            // leaves the channel's array unchanged.
            string payment = methods[0];
            methods.RemoveAt(0);

            Game.sdk.paymentSdk.ProductList(payment, productIds, (sdkResult) =>
            {
                if (sdkResult.IsOK)
                {
                    ThirdPartyProductList thirdPartyProductList = sdkResult.result as ThirdPartyProductList;

                    if (thirdPartyProductList != null && !thirdPartyProductList.noData)
                    {
                        methodsProductList.Add(payment, thirdPartyProductList);
                    }
                }

                if (methods.Count > 0)
                {
                    ProductList();
                }
                else
                {
                    _loadThirdPartyProductSuccess = true;
                    callback(methodsProductList);
                }
            });
        };

        // With no payment methods, the flag is still set and an empty list comes back right away.
        if (methods.Count > 0)
        {
            ProductList();
        }
        else
        {
            _loadThirdPartyProductSuccess = true;
            callback(methodsProductList);
        }
    }

    /// <summary>
    /// Gathers product ids from the shop, promotion and membership sets so that one SDK request
    /// covers all three. Null and empty ids are skipped, and repeated ids are kept.
    /// </summary>
    public static List<string> GetProductIds()
    {
        List<String> productIds = new List<string>();

        Log.Debug("_products  =====>", JSON.Encode(_products));
        Log.Debug("_promotionProducts ======>", JSON.Encode(_promotionProducts));
        Log.Debug("_membershipProducts =====>", JSON.Encode(_membershipProduct));

        if (_products != null)
        {
            foreach (KeyValuePair<int, List<Product>> kv in _products)
            {
                foreach (Product product in kv.Value)
                {
                    Log.Debug("product optionId is " + product.topupOptionId + ">>>>>>product is " + JSON.Encode(product));
                    if (!String.IsNullOrEmpty(product.productId))
                    {
                        productIds.Add(product.productId);
                    }
                }
            }
        }

        if (_promotionProducts != null)
        {
            foreach (KeyValuePair<int, List<PromotionProduct>> kv in _promotionProducts)
            {
                foreach (PromotionProduct promotionProduct in kv.Value)
                {
                    Log.Debug("promotionProduct optionId is " + promotionProduct.topupOptionId + ">>>>>>promotionProduct is " + JSON.Encode(promotionProduct));

                    if (!String.IsNullOrEmpty(promotionProduct.productId))
                    {
                        productIds.Add(promotionProduct.productId);
                    }
                }
            }
        }

        if (_membershipProduct != null)
        {
            Log.Debug("membershipProduct optionId is " + _membershipProduct.topupOptionId + ">>>>>>promotionProduct is " + JSON.Encode(_membershipProduct));

            if (!String.IsNullOrEmpty(_membershipProduct.productId))
            {
                productIds.Add(_membershipProduct.productId);
            }
        }

        return productIds;
    }

    /// <summary>
    /// Returns null when options have not been loaded or no option matches. Among several matches,
    /// Find returns the first.
    /// </summary>
    public static TopupOption GetTopupOption(int optionId, string payment)
    {
        return _options?.Find(item => item.gameOptionId == optionId && item.paymentMethod == payment);
    }

    /// <summary>
    /// When a cache exists, it only narrows it to the promotions passed in. Promotions missing from
    /// the cache are not added, so a full rebuild needs ReLoadPromotionProducts.
    /// </summary>
    public static void LoadPromotionProducts(List<ShopPromotion> promotions, Action<Dictionary<int, List<PromotionProduct>>> callback)
    {
        if (!Utils.IsEmpty(_shopPromotionProducts))
        {
            //过虑shopPromotion
            Dictionary<int, List<PromotionProduct>> shopPromotionProducts = new Dictionary<int, List<PromotionProduct>>();

            foreach (KeyValuePair<int, List<PromotionProduct>> kv in _shopPromotionProducts)
            {
                // Zero marks no match, so a cached entry whose id is 0 is always dropped.
                int PromotionId = 0;
                foreach (ShopPromotion shopPromotion in promotions)
                {
                    if (kv.Key == shopPromotion.id)
                    {
                        PromotionId = kv.Key;
                    }
                }

                if (PromotionId != 0)
                {
                    shopPromotionProducts.Add(kv.Key, kv.Value);
                }

            }

            // Clearing the old dictionary does not affect its lists, because the new dictionary
            // holds the same list objects.
            _shopPromotionProducts.Clear();

            _shopPromotionProducts = shopPromotionProducts;

            callback(_shopPromotionProducts);
        }
        else
        {
            ReLoadPromotionProducts(promotions, callback);
        }
    }

    /// <summary>
    /// Depends on ReLoadProducts having run: _promotionProducts is read without a null check.
    /// </summary>
    public static void ReLoadPromotionProducts(List<ShopPromotion> shopPromotions, Action<Dictionary<int, List<PromotionProduct>>> callback)
    {
        GameChannel gameChannel = GameConfig.Channel;
        String[] paymentMethods = gameChannel.paymentMethods;
        String paymentGateway = gameChannel.paymentGateway;

        _shopPromotions = shopPromotions;

        if (Utils.IsEmpty(_shopPromotions))
        {
            callback(new Dictionary<int, List<PromotionProduct>>());
            Log.Warn(LOG_TAG, "data from shopDashboard promotion is empty !");
            return;
        }

        // Needs _options from an earlier ReLoadProducts. Without them there is nothing to copy
        // from.
        if (Utils.IsEmpty(_options))
        {
            callback(new Dictionary<int, List<PromotionProduct>>());
            Log.Warn(LOG_TAG, "topupoptions is null or empty!");
            return;
        }

        //先过虑一次产品列表
        Dictionary<int, List<PromotionProduct>> promotionProducts = new Dictionary<int, List<PromotionProduct>>();

        for (int i = 0; i < _shopPromotions.Count; i++)
        {
            ShopPromotion shopPromotion = _shopPromotions[i];

            if (_promotionProducts.ContainsKey(shopPromotion.id))
            {
                List<PromotionProduct> promotions = _promotionProducts[shopPromotion.id];
                for (int j = 0; j < promotions.Count; j++)
                {
                    if (!promotionProducts.ContainsKey(shopPromotion.id))
                    {
                        promotionProducts[shopPromotion.id] = new List<PromotionProduct>();
                    }
                    PromotionProduct promotionProduct = promotions[j];

                    // Each copy takes the shop promotion's id as its iapId, so later regrouping by
                    // iapId keeps the ShopPromotion id keys.
                    PromotionProduct shopPromotionProduct = PromotionProduct.Initialize(promotionProduct, shopPromotion);

                    promotionProducts[shopPromotion.id].Add(shopPromotionProduct);
                }
            }
        }

        // The unrefined copies are stored before the SDK step, so the early returns below still
        // leave a usable cache.
        _shopPromotionProducts = promotionProducts;

        Log.Debug("promotion过滤topupOption =====>", JSON.Encode(_shopPromotionProducts));

        if (Utils.IsEmpty(_shopPromotionProducts))
        {
            callback(_shopPromotionProducts);
            return;
        }

        // Reuses the SDK lists stored by ReLoadProducts instead of querying again. Promotion ids
        // were included in that query by GetProductIds.
        if (_methodsProductList == null || Utils.IsEmpty(_methodsProductList.data))
        {
            callback(_shopPromotionProducts);
            Log.Warn(LOG_TAG, "thirdPartyProductList is empty");
            return;
        }

        //过虑产品列表 更新价格
        Dictionary<int, List<PromotionProduct>> thirdPromotionProducts = new Dictionary<int, List<PromotionProduct>>();

        Dictionary<string, ThirdPartyProductList> thirdPartyProductList = _methodsProductList.data;

        foreach (KeyValuePair<string, ThirdPartyProductList> _kv in thirdPartyProductList)
        {
            if (_kv.Value.noData)
            {
                continue;
            }
            Dictionary<string, ThirdProduct> productIds = _kv.Value.productList;

            foreach (KeyValuePair<string, ThirdProduct> pair in productIds)
            {
                foreach (KeyValuePair<int, List<PromotionProduct>> kv in _shopPromotionProducts)
                {
                    List<PromotionProduct> ps = kv.Value;
                    foreach (PromotionProduct promotionProduct in ps)
                    {
                        Log.Debug("=========> promotionProduct", JSON.Encode(promotionProduct));
                        Log.Debug("======>", pair.Key, " ", promotionProduct.productId, " ", _kv.Value.method, " ", promotionProduct.paymentMethod);
                        // Matching follows FilterThirdPartyProductList. Copies with no SDK match
                        // are dropped from the final result.
                        if (pair.Key == promotionProduct.productId && _kv.Value.method == promotionProduct.paymentMethod)
                        {
                            ThirdProduct thirdProduct = pair.Value;
                            promotionProduct.UpdateByThirdParty(thirdProduct);

                            int iapId = promotionProduct.iapId;

                            if (!thirdPromotionProducts.ContainsKey(iapId))
                            {
                                thirdPromotionProducts[iapId] = new List<PromotionProduct>();
                            }

                            thirdPromotionProducts[iapId].Add(promotionProduct);
                            break;
                        }
                    }
                }
            }
        }

        // If no copy matched, the cache becomes empty, and the next LoadPromotionProducts call
        // rebuilds it.
        _shopPromotionProducts = thirdPromotionProducts;
        Log.Debug("promotion过虑第三方产品列表 ======>", JSON.Encode(_shopPromotionProducts));

        callback(_shopPromotionProducts);
    }

    /// <summary>
    /// A null membership product always triggers a rebuild. This includes the null left by
    /// ReLoadProducts after its SDK step.
    /// </summary>
    public static void LoadMembershipProduct(Action<MembershipProduct> callback)
    {
        if (_membershipProduct != null)
        {
            callback(_membershipProduct);
        }
        else
        {
            ReLoadMembershipProduct(callback);
        }
    }

    public static void ReLoadMembershipProduct(Action<MembershipProduct> callback)
    {
        GameChannel gameChannel = GameConfig.Channel;
        String[] paymentMethods = gameChannel.paymentMethods;
        String paymentGateway = gameChannel.paymentGateway;

        if (_iapMembership == null)
        {
            // These two exits return a new, empty MembershipProduct instead of null, unlike the
            // no-match exit below.
            callback(new MembershipProduct());
            Log.Warn(LOG_TAG, "IapMembership is null!");
            return;
        }

        if (Utils.IsEmpty(_options))
        {
            callback(new MembershipProduct());
            Log.Warn(LOG_TAG, "topupoptions is null or empty!");
            return;
        }

        //先过虑一次产品列表
        MembershipProduct membershipProduct = FilterTopupOptionIapMembership();

        // The option-only product is cached first, so it is returned even when no SDK price
        // applies.
        _membershipProduct = membershipProduct;

        if (_membershipProduct == null)
        {
            callback(_membershipProduct);
            return;
        }

        // Expects _methodsProductList to have been stored by an earlier ReLoadProducts run.
        if (Utils.IsEmpty(_methodsProductList.data))
        {
            callback(_membershipProduct);
            Log.Warn(LOG_TAG, "thirdPartyProductList is empty");
            return;
        }

        //过虑产品列表 更新价格
        Dictionary<string, ThirdPartyProductList> thirdPartyProductList = _methodsProductList.data;

        foreach (KeyValuePair<string, ThirdPartyProductList> _kv in thirdPartyProductList)
        {
            if (_kv.Value.noData)
            {
                continue;
            }

            Dictionary<string, ThirdProduct> productIds = _kv.Value.productList;

            foreach (KeyValuePair<string, ThirdProduct> pair in productIds)
            {
                // Only the entry with the same product id and payment method updates the price.
                // Other SDK lists are still scanned after a match.
                if (pair.Key == _membershipProduct.productId
                    && _kv.Value.method == _membershipProduct.paymentMethod)
                {
                    ThirdProduct thirdProduct = pair.Value;
                    _membershipProduct.UpdateByThirdParty(thirdProduct);
                    break;
                }
            }
        }

        Log.Debug("membership过虑第三方产品列表 ======>", JSON.Encode(_membershipProduct));
        callback(_membershipProduct);
    }

    /// <summary>
    /// Returns the first product with the given id, in dictionary enumeration order, or null. It
    /// expects _products to have been loaded.
    /// </summary>
    public static Product GetProductByProductId(string productId)
    {
        foreach (KeyValuePair<int, List<Product>> kv in _products)
        {
            Product prod = kv.Value.Find(val => val.productId == productId);
            if (prod != null)
            {
                return prod;
            }
        }

        return null;
    }
}

using System;
using System.Collections.Generic;

namespace MoGuJie.Model.MoGuJie
{
    /// <summary>
    /// 微店商品接口 getItemInfo 返回的JSON，字段名即JSON键名
    /// </summary>
    public class weidiancommonModel
    {
        /// <summary>
        /// A key missing from the JSON leaves its field null, at every level of this tree.
        /// </summary>
        public weidianItemResult result;
    }

    public class weidianItemResult
    {
        public weidianDefaultModel default_model;
    }

    public class weidianDefaultModel
    {
        public weidianSkuProperties sku_properties;

        public weidianItemInfo item_info;
    }

    public class weidianSkuProperties
    {
        /// <summary>
        /// 各SKU原样保留，由调用方转成JSON文本后截取
        /// </summary>
        public object sku;

        public List<weidianAttr> attr_list;
    }

    public class weidianAttr
    {
        public string attr_title;

        public List<weidianAttrValue> attr_values;
    }

    public class weidianAttrValue
    {
        public string attr_value;
    }

    public class weidianItemInfo
    {
        public string item_id;

        public string item_name;

        public string bg_category_id;

        /// <summary>
        /// Prices and stock stay strings as received, so callers parse them themselves.
        /// </summary>
        public string origin_price;

        public string special_price;

        public string stock;

        /// <summary>
        /// Image URLs in JSON order; null when the key is absent.
        /// </summary>
        public List<string> imgs;
    }
}

using System;
using System.Collections.Generic;

namespace MoGuJie.ShareConfing
{
    /// <summary>
    /// 微店商品描述接口 getDetailDesc 返回的JSON，字段名即JSON键名
    /// </summary>
    public class weidianitem_detail
    {
        public weidianDetailResult result;
    }

    public class weidianDetailResult
    {
        public weidianItemDetail item_detail;
    }

    public class weidianItemDetail
    {
        /// <summary>
        /// Segments in display order; in each segment, a field the JSON omits stays null.
        /// </summary>
        public List<weidianDescContent> desc_content;
    }

    /// <summary>
    /// 描述中的一段：文字或图片
    /// </summary>
    public class weidianDescContent
    {
        public string text;

        public string url;
    }
}

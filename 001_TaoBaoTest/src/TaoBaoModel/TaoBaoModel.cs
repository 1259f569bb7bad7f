using System;
using System.Collections.Generic;

namespace TaoBaoModel
{
    /// <summary>
    /// 淘宝发布页模板（page_data → uiConfig），按类目缓存
    /// </summary>
    public class PageDataCls
    {
        public string CateID;

        public string CatPath;

        public string Title;

        /// <summary>
        /// Groups starts empty, so a template without groups can be looped over without a null
        /// check.
        /// </summary>
        public List<UIGroup> Groups = new List<UIGroup>();
    }

    /// <summary>
    /// 模板中的一组控件
    /// </summary>
    public class UIGroup
    {
        public string Title;

        public List<UIControl> Controls = new List<UIControl>();
    }

    /// <summary>
    /// 模板中的一个控件
    /// </summary>
    public class UIControl
    {
        public string ID;

        public string ComID;

        public string Title;

        public string Type;

        /// <summary>
        /// Required is text here, whereas SkuSetting.Required is a bool.
        /// </summary>
        public string Required;

        public bool Disable;

        /// <summary>
        /// MaxLength and precision are 0 when not set, while Maximum and Minimum stay as text.
        /// </summary>
        public int MaxLength;

        public string Unit;

        public string dataType;

        public string Maximum;

        public string Minimum;

        public int precision;

        /// <summary>
        /// Items starts null, unlike the list fields below, which start empty, so check it before
        /// use.
        /// </summary>
        public List<UIControl> Items;

        public List<Option> Options = new List<Option>();

        public List<SkuSetting> Sku_Headers = new List<SkuSetting>();

        public List<SkuSetting> Sku_Inputs = new List<SkuSetting>();

        public List<Info> Info = new List<Info>();

        public List<ColorGroup> ColorGroups = new List<ColorGroup>();
    }

    /// <summary>
    /// 控件的选项，异步加载的子控件放在Items
    /// </summary>
    public class Option
    {
        public string Text;

        public string Value;

        /// <summary>
        /// Starts null as well; an option without sub-controls has no list here.
        /// </summary>
        public List<UIControl> Items;
    }

    /// <summary>
    /// SKU表头或输入列
    /// </summary>
    public class SkuSetting
    {
        public string Id;

        public string Text;

        public bool Required;

        public string dataType;

        public bool BatchSetting;
    }

    /// <summary>
    /// 控件的提示信息
    /// </summary>
    public class Info
    {
        public string Text;

        public string Type;

        public string Pos;

        public string Width;
    }

    /// <summary>
    /// 颜色分组
    /// </summary>
    public class ColorGroup
    {
        public string GroupId;

        public string Text;

        public string RGB;

        public List<ColorDef> Colors = new List<ColorDef>();
    }

    /// <summary>
    /// 一个颜色
    /// </summary>
    public class ColorDef
    {
        public string Text;

        public string RGB;

        public string Value;
    }
}

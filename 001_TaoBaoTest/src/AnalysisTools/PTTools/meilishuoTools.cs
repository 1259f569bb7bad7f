namespace AnalysisTools.PTTools
{
    /// <summary>
    /// 美丽说采集工具类：美丽说的商品页与蘑菇街同一平台，按蘑菇街解析
    /// </summary>
    internal class meilishuoTools : global::PTTools.MoGuJieTools
    {
    }
}

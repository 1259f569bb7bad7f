using System.Collections.Generic;
using System.Text;
using PTTools.Model;

namespace PTTools
{
    /// <summary>
    /// 平台工具接口：每个平台一个实现，PTCommonTools.getPT(平台名称) 返回
    /// </summary>
    public interface I_PtTools
    {
        /// <summary>
        /// 打开指定网址并获取返回值
        /// </summary>
        string OpenUrl(string url, string Method, string postData, bool useCookie, Dictionary<string, string> Heards, Encoding encodeing);

        /// <summary>
        /// 下载图片
        /// </summary>
        bool DownloadPicture(string PicPath, string SavePath);

        /// <summary>
        /// 登录平台
        /// </summary>
        string Login(string uName, string passwd);

        /// <summary>
        /// 获取平台下的所有商品类目
        /// </summary>
        Category_List Get_Category();

        /// <summary>
        /// 获取指定商品类目下的子类目列表
        /// </summary>
        Category_List Get_Category(string cateID);

        /// <summary>
        /// 获取指定类目下的品牌
        /// </summary>
        Dictionary<string, string> Get_Brands(string CategoryID);

        /// <summary>
        /// 解析商品页面，返回商品信息
        /// </summary>
        Dictionary<string, string> Get_ItemInfo(string GoodPageStr, int Sku0, int IsGoodId_Code, int IsColor_SkuPic);

        /// <summary>
        /// 通过商品ID获取商品信息
        /// </summary>
        Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID);
    }
}

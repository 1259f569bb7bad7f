/*
 * Holds process-wide state as public static fields that any code can read or overwrite, so a value
 * set in one place is seen everywhere. It covers site cookies, status strings, account and license
 * fields, a shared attribute list and colour-image map, and a block of software settings. The
 * settings fields and shop_id are filled by Helper.GetValue when the type is first used.
 * Everything else starts empty or zero until other code assigns it. There are no methods, so no
 * call order is enforced.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Management;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Data;
using Ionic.Zip;
using Microsoft.Win32;
using MoGuJie.common;

namespace MoGuJie
{
    /// <summary>
    /// Static initializers run once, in textual order, on first access to any member. If a
    /// Helper.GetValue call throws there, the runtime raises TypeInitializationException, and
    /// GlobalParams stays unusable for the rest of the process.
    /// </summary>
    public class GlobalParams
    {



        public static string[] banben_Array;//系统类型数组
        public static int kaitong_shichang = 0;//系统时长
        public static string state = "";//客户端在服务端的爬虫状态
        /// <summary>
        /// This is separate from shopid further down. shop_id is loaded from the "Dp_Name" key at
        /// type initialization, while shopid starts as an empty string, so setting one does not
        /// change the other.
        /// </summary>
        public static string shop_id = MoGuJie.common.Helper.GetValue("Dp_Name");
        public static string urlstate = "";//阿里1688接口状态
        public static string taobao_cookie = "";
        public static string ali_cookie = "";
        public static string tianmao_cookie = "";
        public static string limitType = "";//淘宝限制类型
        public static string limitNums = "";//淘宝限制类目数量

        /// <summary>
        /// The list instance exists from startup and starts empty. Code that adds to it shares the
        /// same list with every other reader unless a new list is assigned.
        /// </summary>
        public static List<string> listGoodsShuxing = new List<string>();

        public static int cbgoodsLoadState = 0;//商品编辑窗口状态


        public static int isBanjiaFabu = 0;//是否代签版软件


        //颜色图集合
        public static Dictionary<string, string> dic_YanseTu = new Dictionary<string, string>();


        //软件设置/////////////////////////////////////////////////
        public static string cbGuolv_State = MoGuJie.common.Helper.GetValue("cbGuolv");//过滤敏感词
        /// <summary>
        /// The settings are kept as the strings GetValue returns, not as booleans, so callers must
        /// compare them as text. They are read once, so a later change to the stored setting is not
        /// seen here unless code reassigns the field.
        /// </summary>
        public static string cbImgSpilt_State = MoGuJie.common.Helper.GetValue("cbImgSpilt");//图片水印状态
        public static string CbMoRenKuCun_State = MoGuJie.common.Helper.GetValue("CbMoRenKuCun");//强制设置库存大于10
        public static string cbImgDownLoad_State = MoGuJie.common.Helper.GetValue("cbImgDownLoad");//本地下载图片 
        public static string CbDelFirstMainImg_State = MoGuJie.common.Helper.GetValue("CbDelFirstMainImg");//删除第一张主图
        public static string cbYouXun_State = MoGuJie.common.Helper.GetValue("cbYouXun");//是否开启优雅防屏蔽
        public static string cbNoCaijiZero_State = MoGuJie.common.Helper.GetValue("cbNoCaijiZero");//不采集无库存商品
        public static string cbIDSetGoodsNo_State = MoGuJie.common.Helper.GetValue("cbIDSetGoodsNo");//采集ID作为货号
        public static string cbGoodsNoSetBm_State = MoGuJie.common.Helper.GetValue("cbGoodsNoSetBm");//货号填充编码
        public static string cbSkuBuTong_State = MoGuJie.common.Helper.GetValue("cbSkuBuTong");//同款SKU属性不同步
        public static string cbAllSetSize_State = MoGuJie.common.Helper.GetValue("cbAllSetSize");//无尺码统一设置尺码为广告
        public static string cbFirstSetSize_State = MoGuJie.common.Helper.GetValue("cbFirstSetSize");//按变体1设置尺码
        public static string cbShowShuxing_State = MoGuJie.common.Helper.GetValue("cbShowShuxing");//显示属性值
        public static string cbWeiShangCheng_State = MoGuJie.common.Helper.GetValue("cbWeiShangCheng");//发表到微商城
        public static string cbZaiciFaBu_State = MoGuJie.common.Helper.GetValue("cbZaiciFaBu");//再次发表不用采集
        public static string cbNoClearGoodsList_State = MoGuJie.common.Helper.GetValue("cbNoClearGoodsList");//发表不清空列表
        public static string cbNoShowFabu_State = MoGuJie.common.Helper.GetValue("cbNoShowFabu");//不显示发表结果
        public static string cbRjGY_State = MoGuJie.common.Helper.GetValue("cbRjGY");
        public static string cbGuaBian_State = MoGuJie.common.Helper.GetValue("cbGuaBian");
        public static string cbTouMing_State = MoGuJie.common.Helper.GetValue("cbTouMing");
        public static string cbCancleZidongLogin_State = MoGuJie.common.Helper.GetValue("cbCancleZidongLogin");//取消自动登陆
        ////////////////////////////////////////////////////////////


        public static string bdtype = "";
        /// <summary>
        /// These start as empty strings rather than null, so string operations on them do not throw
        /// before other code fills them in.
        /// </summary>
        public static string shopid = "";
        public static string shopname = "";
        public static string mac = "";
        public static string local_mac = "";
        public static string KeFu_QQ = "";
        public static string Get_QQ_Url = "";
        public static string zizhu_kaitong = "";
        public static string zizhu_shiyong = "";
        public static string softtype = "";
        public static string NotifyNo = "";
        public static string OverTime = "";
        public static string Servertime = "";
        public static string DateLine = "";
        public static string goodsnum = "";
        public static string usertoken = "";
        public static string yearVip = "";
    }
}

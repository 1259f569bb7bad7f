using System;
using System.Collections.Generic;
using PTTools.Model;

namespace PTTools
{
    /// <summary>
    /// 1688采集工具类：只实现 Get_ItemInfo（见 PTTools.cs），其它接口成员不支持
    /// </summary>
    public partial class A1688Tools
    {
        /// <summary>
        /// Each of these throws NotSupportedException on every call. Brand, category, ID lookup and
        /// login must not be routed to this class.
        /// </summary>
        public Dictionary<string, string> Get_Brands(string CategoryID)
        {
            throw new NotSupportedException();
        }

        public Category_List Get_Category()
        {
            throw new NotSupportedException();
        }

        public Category_List Get_Category(string cateID)
        {
            throw new NotSupportedException();
        }

        public Dictionary<string, string> Get_ItemInfoByGoodID(string GoodID)
        {
            throw new NotSupportedException();
        }

        public string Login(string uName, string passwd)
        {
            throw new NotSupportedException();
        }
    }
}

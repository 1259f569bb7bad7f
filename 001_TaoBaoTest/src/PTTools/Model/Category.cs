/*
 * One category node with links to its parent and its children; getPath builds the title path from
 * the root down to this node.
 */
using System;
using System.Collections.Generic;

namespace PTTools.Model
{
    public class Category
    {
        public string ID;

        public string ParentID;

        public string Tilte;

        public string Range;

        public bool haveChildCate;

        public Category ParentCategory = null;

        public Category_List ChildCategory = new Category_List();


        /// <summary>
        /// Prepends each ancestor's title with |, so root A, child B, this C gives A|B|C. The
        /// parent chain must end in null.
        /// </summary>
        public string getPath()
        {
            string fullpath = Tilte;
            for (Category c = ParentCategory; c != null; c = c.ParentCategory)
            {
                fullpath = c.Tilte + "|" + fullpath;
            }
            return fullpath;
        }

    }

    public class Category_List : List<Category>
    {

    }
}

/*
 * Scales a form's top-level controls in proportion to the form's size. Initialize must run first.
 * It records the form's rectangle at index 0, each control's rectangle after it in Controls order,
 * and the control count. ReSize divides the current form size by the recorded one and applies that
 * ratio to the recorded rectangles, not the current ones, so rounding never builds up across
 * resizes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TianMaoTaoBao_WholePage.common
{
    public class BaseForm
    {
        private bool _Flag = false;//表示是否已经初始化
        private int _Number = 0;//以前的控件的数量

        public bool Flag
        {
            get { return _Flag; }
            set { _Flag = value; }
        }
        public int Number
        {
            get { return _Number; }
            set { _Number = value; }
        }

        public struct controlRect//创建一个结构，用于存储控件的原始大小，和坐标。
        {
            public int Left;
            public int Top;
            public int Width;
            public int Height;
        }
        /// <summary>
        /// Index 0 is the form, and index n is the nth control in Controls order; ReSize walks the
        /// controls in the same order.
        /// </summary>
        private List<controlRect> oldCtrl;

        public void Initialize(Form mForm) //函数1，初始化，主要是记录大小和数量
        {
            oldCtrl = new List<controlRect>(); //定义这样一个结构的列表,用于保存窗体和控件的原始坐标
            controlRect r;//临时中间变量
            r.Left = mForm.Left;
            r.Top = mForm.Top;
            r.Width = mForm.Width;//记录窗体的原始大小
            r.Height = mForm.Height;
            oldCtrl.Add(r);//0-->窗口的原始坐标
            foreach (Control c in mForm.Controls)//遍历窗体中的每一个控件，保存它们的原始坐标
            {
                controlRect rr;
                rr.Left = c.Left;
                rr.Top = c.Top;
                rr.Width = c.Width;
                rr.Height = c.Height;
                oldCtrl.Add(rr);
            }
            Flag = true;//表明已经记录了窗口的原始大小和上面控件的原始坐标
            Number = mForm.Controls.Count;//以前的控件的数量
        }

        public void ReSize(Form mForm)//函数2，主要是平滑的修改大小。
        {
            if (!Flag) return; //没有初始化，退出
            // A recorded width of 800 and a current width of 1200 give 1.5. A control recorded at
            // Left 100 and Width 200 then moves to 150 and widens to 300. The int cast truncates,
            // so 33 × 1.5 = 49.5 gives 49.
            float newx = (float)mForm.Width / (float)oldCtrl[0].Width;//将现在窗体的大小与以前的相比，计算出比例
            float newy = (float)mForm.Height / (float)oldCtrl[0].Height;

            int index = 1;//记录控件，从1开始是因为控件列表中的第一个记录的窗体本身的数据
            try
            {
                // If controls were added or removed since Initialize, the index pairing would not
                // match, so nothing is moved. Nested controls are never scaled.
                if (mForm.Controls.Count == Number)//控件数量没有变动时才调整
                {
                    foreach (Control c in mForm.Controls)//遍历窗体的每一个控件
                    {
                        //改变控件的大小和位置。
                        c.Left = (int)((oldCtrl[index].Left) * newx);//新的左边位置
                        c.Top = (int)(oldCtrl[index].Top * newy);
                        c.Width = (int)(oldCtrl[index].Width * newx);//新的宽
                        c.Height = (int)(oldCtrl[index].Height * newy);//新的高
                        index = index + 1;
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}

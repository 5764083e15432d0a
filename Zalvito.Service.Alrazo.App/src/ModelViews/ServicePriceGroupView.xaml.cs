/*
 * Builds a list of price choices as radio buttons that share one group name, so only one can be
 * checked at a time. Checking a button raises OnSelectServicePrice with its price. Call LoadData
 * before CheckDefault so there is a button to select.
 */
using Zalvito.Service.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.Service.Alrazo.App.ModelViews
{
    public partial class ServicePriceGroupView : UserControl
    {
        public ServicePriceGroupView()
        {
            InitializeComponent();
        }





        /// <summary>
        /// Appends buttons without clearing Panel_Price, so a second call adds more buttons. desc
        /// must be non-null.
        /// </summary>
        public void LoadData(IEnumerable<UserServicePrice> sps, string desc, string authTypeName)
        {
            Run_AuthTypeName.Text = authTypeName;
            // Only the text after the first '/' is shown: "A/B" shows "B", and text with no slash
            // is shown whole.
            var ii = desc.IndexOf('/');
            if (ii != -1)
                Run_AuthTypeDesc.Text = desc.Substring(ii + 1);
            else
                Run_AuthTypeDesc.Text = desc;
            int ri = 0;

            int count = sps.Count();
            foreach (var sp in sps)
            {
                // Changes the caller's object, turning a blank DiscountDesc into null.
                if (string.IsNullOrWhiteSpace(sp.DiscountDesc))
                    sp.DiscountDesc = null;
                var bt = new RadioButton();


                bt.GroupName = "ServicePriceGroupView";

                bt.Content = sp;
                bt.Checked += Bt_Checked;
                Panel_Price.Children.Add(bt);
                ri++;
            }
        }
        /// <summary>
        /// Checks the first radio button, which fires Bt_Checked and so raises
        /// OnSelectServicePrice. Does nothing if the panel has no radio buttons.
        /// </summary>
        public void CheckDefault()
        {
            foreach (var item in Panel_Price.Children)
            {
                var rd = item as RadioButton;
                if (rd != null)
                {
                    rd.IsChecked = true;
                    return;
                }
            }
        }

        private void Bt_Checked(object sender, RoutedEventArgs e)
        {
            // The sender is one of the buttons made in LoadData, whose Content is a
            // UserServicePrice.
            var sp = (sender as RadioButton).Content as UserServicePrice;
            if (OnSelectServicePrice != null)
                OnSelectServicePrice(this, new SPEventArgs(sp));
        }

        public event EventHandler<SPEventArgs> OnSelectServicePrice;
    }

    public class SPEventArgs : EventArgs
    {
        public SPEventArgs(UserServicePrice sp)
        {
            this.ServicePrice = sp;
        }
        public UserServicePrice ServicePrice { get; private set; }
    }
}

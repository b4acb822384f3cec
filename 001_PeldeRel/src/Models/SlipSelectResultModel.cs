/*
 * Holds eleven independent int markers, one per slip area such as estimate, sale, order, invoice,
 * cost and purchase. Each raises a Livet property-changed notification under its own name only
 * when its value actually changes. The markers share no state and no setter touches another, so a
 * caller must set each one it needs. All start at 0 without any notification.
 */
using Livet;


namespace PeldeRel.Models
{
    public class SlipSelectResultModel : NotificationObject
    {
        /// <summary>
        /// Does no work, so every marker begins at the int default of 0.
        /// </summary>
        public SlipSelectResultModel()
        {
        }
        /// <summary>
        /// 編集済
        /// </summary>
        private int _updEstimateFlag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdEstimateFlag
        {
            get { return _updEstimateFlag; }
            set
            {
                // A plain int comparison. Assigning the current value, such as 1 over 1, raises
                // nothing, so listeners react only to real transitions like 0 to 1.
                if (_updEstimateFlag != value)
                {
                    _updEstimateFlag = value;
                    // The literal must match the property name, because listeners match on the
                    // string. Renaming UpdEstimateFlag without updating it would hide the change
                    // from them.
                    RaisePropertyChanged("UpdEstimateFlag");
                }

            }
        }
        /// <summary>
        /// 編集済
        /// </summary>
        private int _updSaleFlag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdSaleFlag
        {
            get { return _updSaleFlag; }
            set
            {
                if (_updSaleFlag != value)
                {
                    _updSaleFlag = value;
                    RaisePropertyChanged("UpdSaleFlag");
                }

            }
        }
        /// <summary>
        /// 編集済
        /// </summary>
        private int _updAdvanceFlag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdAdvanceFlag
        {
            get { return _updAdvanceFlag; }
            set
            {
                if (_updAdvanceFlag != value)
                {
                    _updAdvanceFlag = value;
                    RaisePropertyChanged("UpdAdvanceFlag");
                }

            }
        }
        /// <summary>
        /// 編集済
        /// </summary>
        private int _updOrderFlag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdOrderFlag
        {
            get { return _updOrderFlag; }
            set
            {
                if (_updOrderFlag != value)
                {
                    // Ints allow any value, not just 0 and 1. Going from 1 to 2 is a change and
                    // notifies like any other.
                    _updOrderFlag = value;
                    RaisePropertyChanged("UpdOrderFlag");
                }

            }
        }
        /// <summary>
        /// 編集済
        /// </summary>
        private int _updInvoiceFlag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdInvoiceFlag
        {
            get { return _updInvoiceFlag; }
            set
            {
                if (_updInvoiceFlag != value)
                {
                    _updInvoiceFlag = value;
                    RaisePropertyChanged("UpdInvoiceFlag");
                }

            }
        }
        /// <summary>
        /// 編集済
        /// </summary>
        private int _updTemporaryFlag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdTemporaryFlag
        {
            get { return _updTemporaryFlag; }
            set
            {
                if (_updTemporaryFlag != value)
                {
                    _updTemporaryFlag = value;
                    RaisePropertyChanged("UpdTemporaryFlag");
                }

            }
        }

        /// <summary>
        /// 編集済
        /// </summary>
        private int _updCost1Flag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdCost1Flag
        {
            get { return _updCost1Flag; }
            set
            {
                if (_updCost1Flag != value)
                {
                    // The three cost markers are separate. Setting UpdCost1Flag leaves
                    // UpdCost2Flag and UpdCost3Flag as they were.
                    _updCost1Flag = value;
                    RaisePropertyChanged("UpdCost1Flag");
                }

            }
        }
        /// <summary>
        /// 編集済
        /// </summary>
        private int _updCost2Flag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdCost2Flag
        {
            get { return _updCost2Flag; }
            set
            {
                if (_updCost2Flag != value)
                {
                    _updCost2Flag = value;
                    RaisePropertyChanged("UpdCost2Flag");
                }

            }
        }
        /// <summary>
        /// 編集済
        /// </summary>
        private int _updCost3Flag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdCost3Flag
        {
            get { return _updCost3Flag; }
            set
            {
                if (_updCost3Flag != value)
                {
                    _updCost3Flag = value;
                    RaisePropertyChanged("UpdCost3Flag");
                }

            }
        }

        /// <summary>
        /// 編集済
        /// </summary>
        private int _updPurchaseFlag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdPurchaseFlag
        {
            get { return _updPurchaseFlag; }
            set
            {
                if (_updPurchaseFlag != value)
                {
                    _updPurchaseFlag = value;
                    RaisePropertyChanged("UpdPurchaseFlag");
                }

            }
        }

        /// <summary>
        /// 編集済
        /// </summary>
        private int _updRequiredFactorFlag;
        /// <summary>
        /// 編集済
        /// </summary>
        public int UpdRequiredFactorFlag
        {
            get { return _updRequiredFactorFlag; }
            set
            {
                if (_updRequiredFactorFlag != value)
                {
                    // The last marker follows the same rule: the field is written first, then the
                    // event fires, so handlers read the new value back.
                    _updRequiredFactorFlag = value;
                    RaisePropertyChanged("UpdRequiredFactorFlag");
                }

            }
        }
    }
}

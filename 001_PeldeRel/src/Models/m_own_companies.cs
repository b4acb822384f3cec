/*
 * Holds one record of own-company settings as a Livet NotificationObject so that bound views see
 * edits. Each public property wraps a private field, and its setter returns early when the new
 * value equals the stored one; otherwise it stores the value and raises PropertyChanged. The
 * properties are independent and no setter updates another one, so callers must keep related
 * groups in step, such as the image quartets, the numbered bank slots, or the info texts and their
 * print flags. Registration checks run on demand: RegistValid collects messages from each
 * validator, and IsRegistValid treats an empty list as success.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// 自社マスタ
    /// </summary>
    public class m_own_companies : NotificationObject
    {
        /// <summary>
        /// Backing field for id; it starts at 0 until a caller assigns a value, and every other
        /// property in the class follows this same field-plus-setter layout.
        /// </summary>
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // This early return keeps repeated assignments of an equal value silent. Listeners
                // therefore hear only about real changes, and writing back the same value from a
                // binding does not start another round of notifications.
                if (_id == value) return;
                _id = value;
                // Called with no argument, so the change is reported under the calling property's
                // name. Renaming the property renames the notification, and bindings on the old
                // name stop updating.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// For string properties the guard uses string ==, which compares contents. Assigning an
        /// equal string held in another instance raises nothing. Null and the empty string compare
        /// unequal, so switching between them does raise a change.
        /// </summary>
        private string _address_1;
        /// <summary>
        /// 住所1
        /// </summary>
        public string address_1
        {
            get { return _address_1; }
            set
            {
                if (_address_1 == value) return;
                _address_1 = value;
                RaisePropertyChanged();
            }
        }

        private string _address_2;
        /// <summary>
        /// 住所2
        /// </summary>
        public string address_2
        {
            get { return _address_2; }
            set
            {
                if (_address_2 == value) return;
                _address_2 = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _average_daily_price;
        /// <summary>
        /// 平均日単価
        /// </summary>
        public decimal? average_daily_price
        {
            get { return _average_daily_price; }
            set
            {
                // For decimal? the lifted == compares numeric value and ignores scale. If 1.0m is
                // stored and 1.00m is assigned, they compare equal, the early return fires, and
                // the field keeps 1.0m with its original scale. Null compared with 0m is unequal,
                // so assigning 0 to a null value raises a change.
                if (_average_daily_price == value) return;
                _average_daily_price = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nullable like average_daily_price, so a value that has never been set (null) stays
        /// distinct from an explicit 0. Nothing here limits the range or the sign.
        /// </summary>
        private decimal? _average_labor_cost_rate;
        /// <summary>
        /// 平均作業員数
        /// </summary>
        public decimal? average_labor_cost_rate
        {
            get { return _average_labor_cost_rate; }
            set
            {
                if (_average_labor_cost_rate == value) return;
                _average_labor_cost_rate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The bank_account_name, bank_account_number, deposit_type and m_bank_id properties form
        /// three numbered slots, 1 to 3. Each is a separate field, and nothing in this class ties a
        /// slot's values together or to the m_bank_accounts list.
        /// </summary>
        private string _bank_account_name1;
        public string bank_account_name1
        {
            get { return _bank_account_name1; }
            set
            {
                if (_bank_account_name1 == value) return;
                _bank_account_name1 = value;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_name2;
        public string bank_account_name2
        {
            get { return _bank_account_name2; }
            set
            {
                if (_bank_account_name2 == value) return;
                _bank_account_name2 = value;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_name3;
        public string bank_account_name3
        {
            get { return _bank_account_name3; }
            set
            {
                if (_bank_account_name3 == value) return;
                _bank_account_name3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Account numbers are held as strings, so leading zeros survive, and no format or length
        /// check is applied in this class.
        /// </summary>
        private string _bank_account_number1;
        public string bank_account_number1
        {
            get { return _bank_account_number1; }
            set
            {
                if (_bank_account_number1 == value) return;
                _bank_account_number1 = value;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_number2;
        public string bank_account_number2
        {
            get { return _bank_account_number2; }
            set
            {
                if (_bank_account_number2 == value) return;
                _bank_account_number2 = value;
                RaisePropertyChanged();
            }
        }

        private string _bank_account_number3;
        public string bank_account_number3
        {
            get { return _bank_account_number3; }
            set
            {
                if (_bank_account_number3 == value) return;
                _bank_account_number3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A nullable byte accepts null or 0 to 255 with no further range check here. Any meaning
        /// of particular values lives outside this class.
        /// </summary>
        private byte? _closing_date_kubun;
        /// <summary>
        /// 締日分類
        /// </summary>
        public byte? closing_date_kubun
        {
            get { return _closing_date_kubun; }
            set
            {
                if (_closing_date_kubun == value) return;
                _closing_date_kubun = value;
                RaisePropertyChanged();
            }
        }

        private string _company_name_1;
        public string company_name_1
        {
            get { return _company_name_1; }
            set
            {
                if (_company_name_1 == value) return;
                _company_name_1 = value;
                RaisePropertyChanged();
            }
        }

        private string _company_name_2;
        public string company_name_2
        {
            get { return _company_name_2; }
            set
            {
                if (_company_name_2 == value) return;
                _company_name_2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// company_seal_image, company_seal_image_base64, company_seal_image_image and
        /// company_seal_image_temp are four unrelated fields. Setting one leaves the other three as
        /// they were, so code that changes the seal must update whichever of them it relies on.
        /// </summary>
        private string _company_seal_image;
        public string company_seal_image
        {
            get { return _company_seal_image; }
            set
            {
                if (_company_seal_image == value) return;
                _company_seal_image = value;
                RaisePropertyChanged();
            }
        }

        private string _company_seal_image_base64;
        public string company_seal_image_base64
        {
            get { return _company_seal_image_base64; }
            set
            {
                if (_company_seal_image_base64 == value) return;
                _company_seal_image_base64 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The guard on this Image property compares references. A newly loaded Image with
        /// identical pixels still counts as a change. The setter only swaps the reference, so the
        /// code that created the replaced image stays responsible for disposing it.
        /// </summary>
        private System.Drawing.Image _company_seal_image_image;
        public System.Drawing.Image company_seal_image_image
        {
            get { return _company_seal_image_image; }
            set
            {
                if (_company_seal_image_image == value) return;
                _company_seal_image_image = value;
                RaisePropertyChanged();
            }
        }

        private string _company_seal_image_temp;
        public string company_seal_image_temp
        {
            get { return _company_seal_image_temp; }
            set
            {
                if (_company_seal_image_temp == value) return;
                _company_seal_image_temp = value;
                RaisePropertyChanged();
            }
        }

        private string _company_short_name;
        public string company_short_name
        {
            get { return _company_short_name; }
            set
            {
                if (_company_short_name == value) return;
                _company_short_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The size properties (CompanyDataSize, CompanyImageSize, DataSize, ImageSize) are plain
        /// strings. This class neither computes nor formats them, so whatever text a caller assigns
        /// is what bindings show.
        /// </summary>
        private string _CompanyDataSize;
        public string CompanyDataSize
        {
            get { return _CompanyDataSize; }
            set
            {
                if (_CompanyDataSize == value) return;
                _CompanyDataSize = value;
                RaisePropertyChanged();
            }
        }

        private string _CompanyImageSize;
        public string CompanyImageSize
        {
            get { return _CompanyImageSize; }
            set
            {
                if (_CompanyImageSize == value) return;
                _CompanyImageSize = value;
                RaisePropertyChanged();
            }
        }

        private string _DataSize;
        public string DataSize
        {
            get { return _DataSize; }
            set
            {
                if (_DataSize == value) return;
                _DataSize = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// deposit_type1 to 3 are nullable ints, so null marks a slot that has no type assigned,
        /// which is distinct from 0.
        /// </summary>
        private int? _deposit_type1;
        public int? deposit_type1
        {
            get { return _deposit_type1; }
            set
            {
                if (_deposit_type1 == value) return;
                _deposit_type1 = value;
                RaisePropertyChanged();
            }
        }

        private int? _deposit_type2;
        public int? deposit_type2
        {
            get { return _deposit_type2; }
            set
            {
                if (_deposit_type2 == value) return;
                _deposit_type2 = value;
                RaisePropertyChanged();
            }
        }

        private int? _deposit_type3;
        public int? deposit_type3
        {
            get { return _deposit_type3; }
            set
            {
                if (_deposit_type3 == value) return;
                _deposit_type3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// disp_operation_date_start is stored apart from operation_date_start, and neither setter
        /// copies into the other. DateTime equality compares ticks only, so a value that differs
        /// only in Kind from the stored one is treated as equal and raises nothing.
        /// </summary>
        private DateTime? _disp_operation_date_start;
        public DateTime? disp_operation_date_start
        {
            get { return _disp_operation_date_start; }
            set
            {
                if (_disp_operation_date_start == value) return;
                _disp_operation_date_start = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// This is the only bool here whose initializer is true; every other flag starts false. A
        /// new instance therefore reports disp_receivable_cclosing_month_enable as enabled before
        /// any caller sets it.
        /// </summary>
        private bool _disp_receivable_cclosing_month_enable = true;
        public bool disp_receivable_cclosing_month_enable
        {
            get { return _disp_receivable_cclosing_month_enable; }
            set
            {
                if (_disp_receivable_cclosing_month_enable == value) return;
                _disp_receivable_cclosing_month_enable = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// email, like the other contact strings, has no format validation in this class;
        /// RegistValid checks only company_name_1.
        /// </summary>
        private string _email;
        /// <summary>
        /// メールアドレス
        /// </summary>
        public string email
        {
            get { return _email; }
            set
            {
                if (_email == value) return;
                _email = value;
                RaisePropertyChanged();
            }
        }

        private string _fax_number;
        /// <summary>
        /// FAX番号
        /// </summary>
        public string fax_number
        {
            get { return _fax_number; }
            set
            {
                if (_fax_number == value) return;
                _fax_number = value;
                RaisePropertyChanged();
            }
        }

        private string _ImageSize;
        public string ImageSize
        {
            get { return _ImageSize; }
            set
            {
                if (_ImageSize == value) return;
                _ImageSize = value;
                RaisePropertyChanged();
            }
        }

        private string _invoice_number;
        public string invoice_number
        {
            get { return _invoice_number; }
            set
            {
                if (_invoice_number == value) return;
                _invoice_number = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// No setter in this class sets IsChanged. Editing any other property leaves it unchanged,
        /// so code that tracks edits must set and clear it itself.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IsIncludeCompanyName and IsOnlyLogo are independent booleans. Nothing here stops both
        /// from being true at once, so code that reads them decides which one wins.
        /// </summary>
        private bool _IsIncludeCompanyName;
        public bool IsIncludeCompanyName
        {
            get { return _IsIncludeCompanyName; }
            set
            {
                if (_IsIncludeCompanyName == value) return;
                _IsIncludeCompanyName = value;
                RaisePropertyChanged();
            }
        }

        private bool _IsOnlyLogo;
        public bool IsOnlyLogo
        {
            get { return _IsOnlyLogo; }
            set
            {
                if (_IsOnlyLogo == value) return;
                _IsOnlyLogo = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The logo_image properties form the same four-field group as the seal image: path-like
        /// text, base64 text, Image object and temp text. Each is set separately and none is
        /// derived from another.
        /// </summary>
        private string _logo_image;
        public string logo_image
        {
            get { return _logo_image; }
            set
            {
                if (_logo_image == value) return;
                _logo_image = value;
                RaisePropertyChanged();
            }
        }

        private string _logo_image_base64;
        public string logo_image_base64
        {
            get { return _logo_image_base64; }
            set
            {
                if (_logo_image_base64 == value) return;
                _logo_image_base64 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The guard compares references, as with the seal image. Replacing the logo with a new
        /// Image always notifies, and disposing the old one is left to the caller.
        /// </summary>
        private System.Drawing.Image _logo_image_image;
        public System.Drawing.Image logo_image_image
        {
            get { return _logo_image_image; }
            set
            {
                if (_logo_image_image == value) return;
                _logo_image_image = value;
                RaisePropertyChanged();
            }
        }

        private string _logo_image_temp;
        public string logo_image_temp
        {
            get { return _logo_image_temp; }
            set
            {
                if (_logo_image_temp == value) return;
                _logo_image_temp = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// logo_layer is a non-nullable int that starts at 0. No range or allowed values are
        /// enforced here.
        /// </summary>
        private int _logo_layer;
        public int logo_layer
        {
            get { return _logo_layer; }
            set
            {
                if (_logo_layer == value) return;
                _logo_layer = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// For this list the guard compares references. Adding or removing items in the existing
        /// list raises no notification. To notify bindings, assign a different list instance;
        /// assigning the same instance again is ignored.
        /// </summary>
        private List<m_bank_accounts> _m_bank_accounts;
        public List<m_bank_accounts> m_bank_accounts
        {
            get { return _m_bank_accounts; }
            set
            {
                if (_m_bank_accounts == value) return;
                _m_bank_accounts = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_bank_id1;
        public int? m_bank_id1
        {
            get { return _m_bank_id1; }
            set
            {
                if (_m_bank_id1 == value) return;
                _m_bank_id1 = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_bank_id2;
        public int? m_bank_id2
        {
            get { return _m_bank_id2; }
            set
            {
                if (_m_bank_id2 == value) return;
                _m_bank_id2 = value;
                RaisePropertyChanged();
            }
        }

        private int? _m_bank_id3;
        public int? m_bank_id3
        {
            get { return _m_bank_id3; }
            set
            {
                if (_m_bank_id3 == value) return;
                _m_bank_id3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The budget counts are non-nullable ints that start at 0. They are assigned from outside;
        /// this class never computes them.
        /// </summary>
        private int _m_budget_department_count;
        public int m_budget_department_count
        {
            get { return _m_budget_department_count; }
            set
            {
                if (_m_budget_department_count == value) return;
                _m_budget_department_count = value;
                RaisePropertyChanged();
            }
        }

        private int _m_budget_own_company_count;
        public int m_budget_own_company_count
        {
            get { return _m_budget_own_company_count; }
            set
            {
                if (_m_budget_own_company_count == value) return;
                _m_budget_own_company_count = value;
                RaisePropertyChanged();
            }
        }

        private int _m_budget_staff_count;
        public int m_budget_staff_count
        {
            get { return _m_budget_staff_count; }
            set
            {
                if (_m_budget_staff_count == value) return;
                _m_budget_staff_count = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Like m_bank_accounts, this list notifies only when the list reference changes, not when
        /// its contents change.
        /// </summary>
        private List<m_own_company_file_management> _m_own_file_management;
        public List<m_own_company_file_management> m_own_file_management
        {
            get { return _m_own_file_management; }
            set
            {
                if (_m_own_file_management == value) return;
                _m_own_file_management = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// m_prefecture_id and prefectures_name are separate fields. Changing the id does not
        /// update the name, so callers that set one must also set the other if both are displayed.
        /// </summary>
        private int? _m_prefecture_id;
        public int? m_prefecture_id
        {
            get { return _m_prefecture_id; }
            set
            {
                if (_m_prefecture_id == value) return;
                _m_prefecture_id = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _operation_date_start;
        /// <summary>
        /// 運用期間開始日
        /// </summary>
        public DateTime? operation_date_start
        {
            get { return _operation_date_start; }
            set
            {
                if (_operation_date_start == value) return;
                _operation_date_start = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// own_companies_info_1 to 6 pair by number with print_own_companies_info1_flag to 6.
        /// Neither side reads the other; the pairing exists only in the matching numbers.
        /// </summary>
        private string _own_companies_info_1;
        public string own_companies_info_1
        {
            get { return _own_companies_info_1; }
            set
            {
                if (_own_companies_info_1 == value) return;
                _own_companies_info_1 = value;
                RaisePropertyChanged();
            }
        }

        private string _own_companies_info_2;
        public string own_companies_info_2
        {
            get { return _own_companies_info_2; }
            set
            {
                if (_own_companies_info_2 == value) return;
                _own_companies_info_2 = value;
                RaisePropertyChanged();
            }
        }

        private string _own_companies_info_3;
        public string own_companies_info_3
        {
            get { return _own_companies_info_3; }
            set
            {
                if (_own_companies_info_3 == value) return;
                _own_companies_info_3 = value;
                RaisePropertyChanged();
            }
        }

        private string _own_companies_info_4;
        public string own_companies_info_4
        {
            get { return _own_companies_info_4; }
            set
            {
                if (_own_companies_info_4 == value) return;
                _own_companies_info_4 = value;
                RaisePropertyChanged();
            }
        }

        private string _own_companies_info_5;
        public string own_companies_info_5
        {
            get { return _own_companies_info_5; }
            set
            {
                if (_own_companies_info_5 == value) return;
                _own_companies_info_5 = value;
                RaisePropertyChanged();
            }
        }

        private string _own_companies_info_6;
        public string own_companies_info_6
        {
            get { return _own_companies_info_6; }
            set
            {
                if (_own_companies_info_6 == value) return;
                _own_companies_info_6 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// payment_day and payment_month are nullable bytes, so null means unset. Any value from 0
        /// to 255 is accepted here without a day-of-month or month-offset check.
        /// </summary>
        private byte? _payment_day;
        public byte? payment_day
        {
            get { return _payment_day; }
            set
            {
                if (_payment_day == value) return;
                _payment_day = value;
                RaisePropertyChanged();
            }
        }

        private byte? _payment_month;
        public byte? payment_month
        {
            get { return _payment_month; }
            set
            {
                if (_payment_month == value) return;
                _payment_month = value;
                RaisePropertyChanged();
            }
        }

        private string _postal_code;
        /// <summary>
        /// 郵便番号
        /// </summary>
        public string postal_code
        {
            get { return _postal_code; }
            set
            {
                if (_postal_code == value) return;
                _postal_code = value;
                RaisePropertyChanged();
            }
        }

        private string _prefectures_name;
        /// <summary>
        /// 都道府県
        /// </summary>
        public string prefectures_name
        {
            get { return _prefectures_name; }
            set
            {
                if (_prefectures_name == value) return;
                _prefectures_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The print flags are non-nullable bytes that start at 0, not bools. Any byte value is
        /// stored as given, and values other than 0 and 1 are not rejected.
        /// </summary>
        private byte _print_address1_flag;
        public byte print_address1_flag
        {
            get { return _print_address1_flag; }
            set
            {
                if (_print_address1_flag == value) return;
                _print_address1_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_address2_flag;
        public byte print_address2_flag
        {
            get { return _print_address2_flag; }
            set
            {
                if (_print_address2_flag == value) return;
                _print_address2_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_invoice_number_flag;
        public byte print_invoice_number_flag
        {
            get { return _print_invoice_number_flag; }
            set
            {
                if (_print_invoice_number_flag == value) return;
                _print_invoice_number_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_own_companies_info1_flag;
        public byte print_own_companies_info1_flag
        {
            get { return _print_own_companies_info1_flag; }
            set
            {
                if (_print_own_companies_info1_flag == value) return;
                _print_own_companies_info1_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_own_companies_info2_flag;
        public byte print_own_companies_info2_flag
        {
            get { return _print_own_companies_info2_flag; }
            set
            {
                if (_print_own_companies_info2_flag == value) return;
                _print_own_companies_info2_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_own_companies_info3_flag;
        public byte print_own_companies_info3_flag
        {
            get { return _print_own_companies_info3_flag; }
            set
            {
                if (_print_own_companies_info3_flag == value) return;
                _print_own_companies_info3_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_own_companies_info4_flag;
        public byte print_own_companies_info4_flag
        {
            get { return _print_own_companies_info4_flag; }
            set
            {
                if (_print_own_companies_info4_flag == value) return;
                _print_own_companies_info4_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_own_companies_info5_flag;
        public byte print_own_companies_info5_flag
        {
            get { return _print_own_companies_info5_flag; }
            set
            {
                if (_print_own_companies_info5_flag == value) return;
                _print_own_companies_info5_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_own_companies_info6_flag;
        public byte print_own_companies_info6_flag
        {
            get { return _print_own_companies_info6_flag; }
            set
            {
                if (_print_own_companies_info6_flag == value) return;
                _print_own_companies_info6_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_postal_code_flag;
        public byte print_postal_code_flag
        {
            get { return _print_postal_code_flag; }
            set
            {
                if (_print_postal_code_flag == value) return;
                _print_postal_code_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_representative_name_flag;
        public byte print_representative_name_flag
        {
            get { return _print_representative_name_flag; }
            set
            {
                if (_print_representative_name_flag == value) return;
                _print_representative_name_flag = value;
                RaisePropertyChanged();
            }
        }

        private byte _print_tel_fax_flag;
        public byte print_tel_fax_flag
        {
            get { return _print_tel_fax_flag; }
            set
            {
                if (_print_tel_fax_flag == value) return;
                _print_tel_fax_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// receivable_cclosing_month is stored independently of
        /// disp_receivable_cclosing_month_enable; setting the flag neither clears nor locks this
        /// value in this class.
        /// </summary>
        private byte? _receivable_cclosing_month;
        public byte? receivable_cclosing_month
        {
            get { return _receivable_cclosing_month; }
            set
            {
                if (_receivable_cclosing_month == value) return;
                _receivable_cclosing_month = value;
                RaisePropertyChanged();
            }
        }

        private string _registration_number;
        public string registration_number
        {
            get { return _registration_number; }
            set
            {
                if (_registration_number == value) return;
                _registration_number = value;
                RaisePropertyChanged();
            }
        }

        private string _representative_name;
        /// <summary>
        /// 代表者
        /// </summary>
        public string representative_name
        {
            get { return _representative_name; }
            set
            {
                if (_representative_name == value) return;
                _representative_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the decimal rates, this is a double?. NaN never equals NaN, so each assignment of
        /// NaN passes the guard and raises the notification again.
        /// </summary>
        private double? _sales_gross_profit_rate;
        public double? sales_gross_profit_rate
        {
            get { return _sales_gross_profit_rate; }
            set
            {
                if (_sales_gross_profit_rate == value) return;
                _sales_gross_profit_rate = value;
                RaisePropertyChanged();
            }
        }

        private decimal? _social_insurance_charge_rate;
        /// <summary>
        /// 社会保険比率
        /// </summary>
        public decimal? social_insurance_charge_rate
        {
            get { return _social_insurance_charge_rate; }
            set
            {
                if (_social_insurance_charge_rate == value) return;
                _social_insurance_charge_rate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A non-nullable count that starts at 0. This class only stores it and never derives it
        /// from other properties.
        /// </summary>
        private int _t_project_bases_count;
        /// <summary>
        /// 仕入・売上取引伝票の件数
        /// </summary>
        public int t_project_bases_count
        {
            get { return _t_project_bases_count; }
            set
            {
                if (_t_project_bases_count == value) return;
                _t_project_bases_count = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A separate field from t_project_bases_count, with no arithmetic linking the two counts
        /// here.
        /// </summary>
        private int _t_purchase_bases_count;
        /// <summary>
        /// 仕入取引伝票の件数
        /// </summary>
        public int t_purchase_bases_count
        {
            get { return _t_purchase_bases_count; }
            set
            {
                if (_t_purchase_bases_count == value) return;
                _t_purchase_bases_count = value;
                RaisePropertyChanged();
            }
        }

        private string _tell_number;
        /// <summary>
        /// 電話番号
        /// </summary>
        public string tell_number
        {
            get { return _tell_number; }
            set
            {
                if (_tell_number == value) return;
                _tell_number = value;
                RaisePropertyChanged();
            }
        }

        private string _trading_condition;
        /// <summary>
        /// 取引条件
        /// </summary>
        public string trading_condition
        {
            get { return _trading_condition; }
            set
            {
                if (_trading_condition == value) return;
                _trading_condition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// updated_at and updated_user are not stamped automatically when other properties change.
        /// Callers must assign them before saving.
        /// </summary>
        private DateTime? _updated_at;
        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value) return;
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        private int? _updated_user;
        /// <summary>
        /// 更新者ID
        /// </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value) return;
                _updated_user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// url_address, like email, is stored as plain text with no URI parsing or validation in
        /// this class.
        /// </summary>
        private string _url_address;
        /// <summary>
        /// URLアドレス
        /// </summary>
        public string url_address
        {
            get { return _url_address; }
            set
            {
                if (_url_address == value) return;
                _url_address = value;
                RaisePropertyChanged();
            }
        }

        #region バリデーション
        /// <summary>
        /// バリデーション（会社名：必須入力チェック）
        /// </summary>
        private string CompanyName1Validation()
        {
            // IsNullOrWhiteSpace rejects null, the empty string and whitespace-only input. A name
            // of three spaces fails just as an unset name does.
            if (string.IsNullOrWhiteSpace(this.company_name_1))
            {
                // The message text comes from ShowMessage for error code E0001, with the field
                // label passed in, so wording changes belong there rather than here.
                return ShowMessage.GetErrorMessage(MessageError.E0001, "会社名");
            }
            // An empty string signals success. RegistValid removes exactly string.Empty entries,
            // so validators must return it, not null, when the value is valid.
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            // Calls RegistValid and so rebuilds the message list on every call. Valid means no
            // validator produced a non-empty message.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // To add a check, add a validator call to this initializer. A validator that returns
            // null on success would not be removed by the string.Empty filter, so it would count
            // as an error.
            var rowValidate = new List<string>()
            {
                CompanyName1Validation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            // A new list is returned on each call. A caller can modify it freely without affecting
            // later validation results.
            return rowValidate;
        }
        #endregion
    }
}

/*
 * Represents one stored document row, covering its type, status, amount, output method, supplier
 * and staff, storage location, mail sending and download counts, as a Livet NotificationObject so
 * listeners are told when a property changes. Each setter compares the new value with its backing
 * field, returns early when equal, and otherwise stores it and raises PropertyChanged under the
 * property's own name. Two setters also drive other properties: send_status writes
 * send_status_name when it becomes 2, and lock_flag switches BackColor between grey and
 * transparent. disp_download_status_name is computed on each read from the download name and
 * counters, and the copy constructor builds a new row from an existing one through the setters.
 */
using System;
using Livet;
using System.IO;              // ファイル操作全般
using System.Windows.Controls;
using System.Windows;

namespace PeldeRel.Models
{
    public class t_electric_storages : NotificationObject
    {
        // 出力方法
        public const int C_OUTPUT_METHOD_PDF = 1;
        /// <summary>
        /// output_method holds one of these codes, 1, 2 or 3; its setter does not check the range,
        /// and output_method_name is stored separately rather than derived from the code.
        /// </summary>
        public const int C_OUTPUT_METHOD_PRINT = 2;
        public const int C_OUTPUT_METHOD_MAIL = 3;

        /// <summary>
        /// Labels for stored-document categories; property_name is a free string, and nothing in
        /// this class compares it with these constants.
        /// </summary>
        public const string PROPERTY_NAME_ELECTRIC_OUTPUT = "電子保存(出力)";
        public const string PROPERTY_NAME_ELECTRIC_SAVE = "電子取引";
        public const string PROPERTY_NAME_SCANNER_SAVE = "スキャナ保存";

        // フォルダ名
        public const string C_PROJECTBASES_FOLDER = "case";
        /// <summary>
        /// Folder-name constants for two document sources; the class itself builds no paths from
        /// them.
        /// </summary>
        public const string C_PURCHASE_FOLDER = "purchasing";

        /// <summary>
        /// These are plain public fields, not notifying properties, so assigning them raises no
        /// PropertyChanged, and the copy constructor leaves them at false.
        /// </summary>
        public bool is_ScanSave;
        public bool is_ShowQuoteWithoutTax;
        public bool is_ShowCompleteConstruction;
        public bool is_ShowBroughtForwardAmount;
        public bool is_ShowDeliveryDateChange;
        /// <summary>
        /// DeliveryYmd is likewise a plain field; it starts null and the copy constructor does not
        /// copy it.
        /// </summary>
        public DateTime? DeliveryYmd;

        private int? _id;
        /// <summary>
        /// Unlike the other IDs, the contract ID is a non-nullable int starting at 0; Json.NET
        /// cannot convert a JSON null into it and reports an error instead.
        /// </summary>
        private int _m_contract_id;
        private string _property_name;
        private string _document_type_name;
        private int? _document_status;
        private string _document_status_name;
        private decimal? _amount_price;
        private int? _output_method;
        private string _output_method_name;
        private int? _output_user_id;
        private string _output_user_name;
        private string _output_user_mail;
        private DateTime? _output_date;
        private DateTime? _delete_date;
        private string _document_id_list;
        private int? _document_id;
        private string _document_no;
        private string _document_name;
        private int? _supplier_id;
        private string _supplier_cd;
        private string _supplier_name;
        private int? _staff_id;
        private string _staff_cd;
        private string _staff_name;
        private DateTime? _document_date;
        private string _s3_path;
        private string _s3_path_base64;
        private decimal? _file_size;
        private int? _m_supplier_staff_id;
        private string _m_supplier_staff_cd;
        private string _m_supplier_staff_name;
        private int? _send_staff_id;
        private string _send_staff_cd;
        private string _send_staff_name;
        private string _to_mail_address;
        private string _cc_mail_address;
        private string _bcc_mail_address;
        private string _mail_title;
        private string _mail_body;
        private int? _send_status;
        private string _send_status_name;
        private int? _download_count;
        private int? _download_status;
        private string _download_status_name;
        private int? _download_click;
        private int? _download_all;
        private DateTime? _receipt_date;
        private string _summary;
        private int? _created_user;
        private DateTime? _created_at;
        private int? _updated_user;
        private DateTime? _updated_at;
        private DateTime? _deleted_at;
        private bool _IsChecked;
        private bool _IsChanged;
        /// <summary>
        /// document_type, s3_attachment_file, s3_file and fileName start as empty strings while the
        /// other string fields start null, so a null test on these four fails on a fresh instance.
        /// </summary>
        private string _document_type = string.Empty;
        /// <summary>
        /// lock_flag starts at 0, which matches the transparent default of _backColor, so a new row
        /// shows no grey until lock_flag is set to 1.
        /// </summary>
        private int _lock_flag = 0;
        private string _s3_attachment_file  = string.Empty;
        private string _s3_file = string.Empty;
        private string _fileName = string.Empty;
        /// <summary>
        /// OpenDetail and OpenDetail2 are auto-properties without notification; changing them later
        /// does not tell listeners.
        /// </summary>
        public string OpenDetail { get; set; } = "開く";
        public string OpenDetail2 { get; set; } = "開く";
        /// <summary>
        /// _backColor is written only through BackColor, whose setter lock_flag's setter calls.
        /// </summary>
        private string _backColor = "transparent"; // デフォルト値は透明

        /// <summary>
        /// The parameterless constructor leaves every member at its initializer value, which lets
        /// Json.NET create an instance and then fill it through the setters.
        /// </summary>
        public t_electric_storages()
        {
        }
        /// <summary>
        /// Copies member by member through the setters; a null argument throws
        /// NullReferenceException at the first read. Members not assigned here, namely
        /// document_id_list, s3_path_base64, s3_attachment_file, fileName, the created, updated and
        /// deleted audit fields, IsChecked, IsChanged, lock_flag, BackColor, OpenDetail,
        /// OpenDetail2 and the public fields, keep their initial values in the copy.
        /// </summary>
        public t_electric_storages(t_electric_storages _t_electric_storages)
        {
            // Each assignment goes through a setter, so a value that differs from the new
            // instance's default raises PropertyChanged, though no handler can be attached yet
            // during construction.
            this.id = _t_electric_storages.id;
            this.m_contract_id = _t_electric_storages.m_contract_id;
            this.property_name = _t_electric_storages.property_name;
            // document_type starts as an empty string here, so a null in the source is stored and
            // replaces the empty default.
            this.document_type = _t_electric_storages.document_type;
            this.document_type_name = _t_electric_storages.document_type_name;
            this.document_status = _t_electric_storages.document_status;
            this.document_status_name = _t_electric_storages.document_status_name;
            this.amount_price = _t_electric_storages.amount_price;
            this.output_method = _t_electric_storages.output_method;
            this.output_method_name = _t_electric_storages.output_method_name;
            this.output_user_id = _t_electric_storages.output_user_id;
            this.output_user_name = _t_electric_storages.output_user_name;
            this.output_user_mail = _t_electric_storages.output_user_mail;
            this.output_date = _t_electric_storages.output_date;
            this.delete_date = _t_electric_storages.delete_date;
            this.document_id = _t_electric_storages.document_id;
            this.document_no = _t_electric_storages.document_no;
            this.document_name = _t_electric_storages.document_name;
            this.supplier_id = _t_electric_storages.supplier_id;
            this.supplier_cd = _t_electric_storages.supplier_cd;
            this.supplier_name = _t_electric_storages.supplier_name;
            this.staff_id = _t_electric_storages.staff_id;
            this.staff_cd = _t_electric_storages.staff_cd;
            this.staff_name = _t_electric_storages.staff_name;
            this.document_date = _t_electric_storages.document_date;
            this.s3_path = _t_electric_storages.s3_path;
            // s3_file also starts empty, so a source holding null leaves the copy with null, not
            // the empty default.
            this.s3_file = _t_electric_storages.s3_file;
            this.file_size = _t_electric_storages.file_size;
            this.m_supplier_staff_id = _t_electric_storages.m_supplier_staff_id;
            this.m_supplier_staff_cd = _t_electric_storages.m_supplier_staff_cd;
            this.m_supplier_staff_name = _t_electric_storages.m_supplier_staff_name;
            this.send_staff_id = _t_electric_storages.send_staff_id;
            this.send_staff_cd = _t_electric_storages.send_staff_cd;
            this.send_staff_name = _t_electric_storages.send_staff_name;
            this.to_mail_address = _t_electric_storages.to_mail_address;
            this.cc_mail_address = _t_electric_storages.cc_mail_address;
            this.bcc_mail_address = _t_electric_storages.bcc_mail_address;
            this.mail_title = _t_electric_storages.mail_title;
            this.mail_body = _t_electric_storages.mail_body;
            // send_status is copied before send_status_name: a source status of 2 first makes the
            // setter write "送信済" into the name, then the next line overwrites it with the source's
            // own name, so the copy ends with exactly the source's name.
            this.send_status = _t_electric_storages.send_status;
            this.send_status_name = _t_electric_storages.send_status_name;
            this.download_count = _t_electric_storages.download_count;
            this.download_status = _t_electric_storages.download_status;
            this.download_status_name = _t_electric_storages.download_status_name;
            this.download_click = _t_electric_storages.download_click;
            this.download_all = _t_electric_storages.download_all;
            this.receipt_date = _t_electric_storages.receipt_date;
            this.summary = _t_electric_storages.summary;
        }
        /// <summary>
        /// ID
        /// </summary>
        public int? id
        {
            get { return _id; }
            set
            {
                // Lifted int? comparison: null to null is no change, while any switch from null to
                // a number or back is stored and announced.
                if (_id == value) { return; }

                _id = value;
                // RaisePropertyChanged takes the name as a literal string, so renaming this
                // property also needs this string changed or listeners stop updating.
                RaisePropertyChanged("id");
            }
        }

        /// <summary>
        /// 契約情報ID
        /// </summary>
        public int m_contract_id
        {
            get { return _m_contract_id; }
            set
            {
                // As a plain int this starts at 0, so assigning 0 to a new instance raises no
                // notification.
                if (_m_contract_id == value) { return; }

                _m_contract_id = value;
                RaisePropertyChanged("m_contract_id");
            }
        }

        public string property_name
        {
            get { return _property_name; }
            set
            {
                // String == compares contents ordinally and case-sensitively; null and the empty
                // string are different values, so switching between them is stored and announced.
                if (_property_name == value) { return; }
                _property_name = value;
                RaisePropertyChanged("property_name");
            }
        }

        /// <summary>
        ///文書区分ID
        /// </summary>
        public string document_type
        {
            get { return _document_type; }
            set
            {
                if (_document_type == value) { return; }
                _document_type = value;
                RaisePropertyChanged("document_type");
            }
        }
        /// <summary>
        ///文書区分
        /// </summary>
        public string document_type_name
        {
            get { return _document_type_name; }
            set
            {
                if (_document_type_name == value) { return; }
                _document_type_name = value;
                RaisePropertyChanged("document_type_name");
            }
        }
        /// <summary>
        /// 証憑状態
        /// 1:受領
        /// 2:納品/入荷
        /// 3:出荷
        /// </summary>
        public int? document_status
        {
            get { return _document_status; }
            set
            {
                // Codes 1 to 3 are listed above but not enforced, and document_status_name is not
                // updated from the code; the name is a separate property assigned on its own.
                if (_document_status == value) { return; }
                _document_status = value;
                RaisePropertyChanged("document_status");
            }
        }
        /// <summary>
        /// 証憑状態
        /// 1:受領
        /// 2:納品/入荷
        /// 3:出荷
        /// </summary>
        public string document_status_name
        {
            get { return _document_status_name; }
            set
            {
                if (_document_status_name == value) { return; }
                _document_status_name = value;
                RaisePropertyChanged("document_status_name");
            }
        }
        /// <summary>
        /// 請求金額
        /// </summary>
        public decimal? amount_price
        {
            get { return _amount_price; }
            set
            {
                // decimal? equality compares numeric value, so 100 and 100.00 count as equal and
                // the stored value keeps its original scale.
                if (_amount_price == value) { return; }

                _amount_price = value;
                RaisePropertyChanged("amount_price");
            }
        }
        /// <summary>
        /// 出力方法
        /// </summary>
        public int? output_method
        {
            get { return _output_method; }
            set
            {
                if (_output_method == value) { return; }
                _output_method = value;
                RaisePropertyChanged("output_method");
            }
        }
        /// <summary>
        /// 出力方法
        /// </summary>
        public string output_method_name
        {
            get { return _output_method_name; }
            set
            {
                // output_method_name is independent of output_method; setting the code does not
                // change this text.
                if (_output_method_name == value) { return; }
                _output_method_name = value;
                RaisePropertyChanged("output_method_name");
            }
        }
        /// <summary>
        /// 出力者ID
        /// </summary>
        public int? output_user_id
        {
            get { return _output_user_id; }
            set
            {
                if (_output_user_id == value) { return; }

                _output_user_id = value;
                RaisePropertyChanged("output_user_id");
            }
        }
        /// <summary>
        /// 出力者
        /// </summary>
        public string output_user_name
        {
            get { return _output_user_name; }
            set
            {
                if (_output_user_name == value) { return; }
                _output_user_name = value;
                RaisePropertyChanged("output_user_name");
            }
        }
        /// <summary>
        /// 出力者メールアドレス
        /// </summary>
        public string output_user_mail
        {
            get { return _output_user_mail; }
            set
            {
                if (_output_user_mail == value) { return; }
                _output_user_mail = value;
                RaisePropertyChanged("output_user_mail");
            }
        }
        /// <summary>
        /// 出力日時
        /// </summary>
        public DateTime? output_date
        {
            get { return _output_date; }
            set
            {
                // DateTime? equality compares ticks only; a value differing just in Kind counts as
                // unchanged and the stored Kind stays.
                if (_output_date == value) { return; }

                _output_date = value;
                RaisePropertyChanged("output_date");
            }
        }
        /// <summary>
        /// 廃棄日
        /// </summary>
        public DateTime? delete_date
        {
            get { return _delete_date; }
            set
            {
                if (_delete_date == value) { return; }

                _delete_date = value;
                RaisePropertyChanged("delete_date");
            }
        }
        /// <summary>
        /// 証憑IDリスト
        /// </summary>
        public string document_id_list
        {
            get { return _document_id_list; }
            set
            {
                // document_id_list is one string alongside the single document_id; this class
                // neither splits it nor checks it against document_id.
                if (_document_id_list == value) { return; }
                _document_id_list = value;
                RaisePropertyChanged("document_id_list");
            }
        }

        /// <summary>
        /// 証憑ID
        /// </summary>
        public int? document_id
        {
            get { return _document_id; }
            set
            {
                if (_document_id == value) { return; }

                _document_id = value;
                RaisePropertyChanged("document_id");
            }
        }
        /// <summary>
        /// 証憑番号
        /// </summary>
        public string document_no
        {
            get { return _document_no; }
            set
            {
                if (_document_no == value) { return; }
                _document_no = value;
                RaisePropertyChanged("document_no");
            }
        }
        /// <summary>
        /// 件名
        /// </summary>
        public string document_name
        {
            get { return _document_name; }
            set
            {
                if (_document_name == value) { return; }
                _document_name = value;
                RaisePropertyChanged("document_name");
            }
        }
        /// <summary>
        /// 取引先ID
        /// </summary>
        public int? supplier_id
        {
            get { return _supplier_id; }
            set
            {
                if (_supplier_id == value) { return; }

                _supplier_id = value;
                RaisePropertyChanged("supplier_id");
            }
        }
        /// <summary>
        /// 取引先コード
        /// </summary>
        public string supplier_cd
        {
            get { return _supplier_cd; }
            set
            {
                if (_supplier_cd == value) { return; }
                _supplier_cd = value;
                RaisePropertyChanged("supplier_cd");
            }
        }
        /// <summary>
        /// 取引先
        /// </summary>
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value) { return; }
                _supplier_name = value;
                RaisePropertyChanged("supplier_name");
            }
        }
        /// <summary>
        /// 取引先担当ID
        /// </summary>
        public int? staff_id
        {
            get { return _staff_id; }
            set
            {
                if (_staff_id == value) { return; }

                _staff_id = value;
                RaisePropertyChanged("staff_id");
            }
        }
        /// <summary>
        /// 取引先担当CD
        /// </summary>
        public string staff_cd
        {
            get { return _staff_cd; }
            set
            {
                if (_staff_cd == value) { return; }
                _staff_cd = value;
                RaisePropertyChanged("staff_cd");
            }
        }
        /// <summary>
        /// 取引先担当名
        /// </summary>
        public string staff_name
        {
            get { return _staff_name; }
            set
            {
                if (_staff_name == value) { return; }
                _staff_name = value;
                RaisePropertyChanged("staff_name");
            }
        }
        /// <summary>
        /// 作成日
        /// </summary>
        public DateTime? document_date
        {
            get { return _document_date; }
            set
            {
                if (_document_date == value) { return; }

                _document_date = value;
                RaisePropertyChanged("document_date");
            }
        }
        /// <summary>
        /// S3バケット名
        /// </summary>
        public string s3_path
        {
            get { return _s3_path; }
            set
            {
                if (_s3_path == value) { return; }
                _s3_path = value;
                RaisePropertyChanged("s3_path");
            }
        }
        /// <summary>
        /// S3添付ファイルパス
        /// </summary>
        public string s3_attachment_file
        {
            get { return _s3_attachment_file; }
            set
            {
                if (_s3_attachment_file == value) { return; }
                _s3_attachment_file = value;
                RaisePropertyChanged("s3_attachment_file");
            }
        }
        /// <summary>
        /// S3バケット名(BASE64)
        /// </summary>
        public string s3_path_base64
        {
            get { return _s3_path_base64; }
            set
            {
                // s3_path and s3_path_base64 are independent properties; setting one does not
                // recompute the other.
                if (_s3_path_base64 == value) { return; }
                _s3_path_base64 = value;
                RaisePropertyChanged("s3_path_base64");
            }
        }
        /// <summary>
        /// S3ファイル名
        /// </summary>
        public string s3_file
        {
            get { return _s3_file; }
            set
            {
                if (_s3_file == value) { return; }
                _s3_file = value;
                RaisePropertyChanged("s3_file");
            }
        }
        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public decimal? file_size
        {
            get { return _file_size; }
            set
            {
                // file_size is a nullable decimal; no unit or range is applied here.
                if (_file_size == value) { return; }

                _file_size = value;
                RaisePropertyChanged("file_size");
            }
        }
        /// <summary>
        /// 取引先担当（送信先）ID
        /// </summary>
        public int? m_supplier_staff_id
        {
            get { return _m_supplier_staff_id; }
            set
            {
                if (_m_supplier_staff_id == value) { return; }

                _m_supplier_staff_id = value;
                RaisePropertyChanged("m_supplier_staff_id");
            }
        }
        /// <summary>
        /// 取引先担当（送信先）CD
        /// </summary>
        public string m_supplier_staff_cd
        {
            get { return _m_supplier_staff_cd; }
            set
            {
                if (_m_supplier_staff_cd == value) { return; }
                _m_supplier_staff_cd = value;
                RaisePropertyChanged("m_supplier_staff_cd");
            }
        }
        /// <summary>
        /// 取引先担当（送信先）
        /// </summary>
        public string m_supplier_staff_name
        {
            get { return _m_supplier_staff_name; }
            set
            {
                if (_m_supplier_staff_name == value) { return; }
                _m_supplier_staff_name = value;
                RaisePropertyChanged("m_supplier_staff_name");
            }
        }
        /// <summary>
        /// 送信者ID
        /// </summary>
        public int? send_staff_id
        {
            get { return _send_staff_id; }
            set
            {
                if (_send_staff_id == value) { return; }

                _send_staff_id = value;
                RaisePropertyChanged("send_staff_id");
            }
        }
        /// <summary>
        /// 送信者担当CD
        /// </summary>
        public string send_staff_cd
        {
            get { return _send_staff_cd; }
            set
            {
                if (_send_staff_cd == value) { return; }
                _send_staff_cd = value;
                RaisePropertyChanged("send_staff_cd");
            }
        }
        /// <summary>
        /// 送信者担当名
        /// </summary>
        public string send_staff_name
        {
            get { return _send_staff_name; }
            set
            {
                if (_send_staff_name == value) { return; }
                _send_staff_name = value;
                RaisePropertyChanged("send_staff_name");
            }
        }
        /// <summary>
        /// メール宛先
        /// </summary>
        public string to_mail_address
        {
            get { return _to_mail_address; }
            set
            {
                // The to, cc and bcc addresses are each stored as one string; this class does no
                // splitting or address checking.
                if (_to_mail_address == value) { return; }
                _to_mail_address = value;
                RaisePropertyChanged("to_mail_address");
            }
        }
        /// <summary>
        /// メールCC
        /// </summary>
        public string cc_mail_address
        {
            get { return _cc_mail_address; }
            set
            {
                if (_cc_mail_address == value) { return; }
                _cc_mail_address = value;
                RaisePropertyChanged("cc_mail_address");
            }
        }
        /// <summary>
        /// メールBCC
        /// </summary>
        public string bcc_mail_address
        {
            get { return _bcc_mail_address; }
            set
            {
                if (_bcc_mail_address == value) { return; }
                _bcc_mail_address = value;
                RaisePropertyChanged("bcc_mail_address");
            }
        }
        /// <summary>
        /// メールタイトル
        /// </summary>
        public string mail_title
        {
            get { return _mail_title; }
            set
            {
                if (_mail_title == value) { return; }
                _mail_title = value;
                RaisePropertyChanged("mail_title");
            }
        }
        /// <summary>
        /// メール本文
        /// </summary>
        public string mail_body
        {
            get { return _mail_body; }
            set
            {
                if (_mail_body == value) { return; }
                _mail_body = value;
                RaisePropertyChanged("mail_body");
            }
        }
        /// <summary>
        /// 送信状態
        /// 1:未送信
        /// 2:送信済
        /// </summary>
        public int? send_status
        {
            get { return _send_status; }
            set
            {
                // Equal values return before the status-name logic below, so reassigning 2 does
                // not restore a name that was changed afterwards.
                if (_send_status == value) { return; }
                _send_status = value;
                // Only 2 writes a name; 1, null or any other value leaves send_status_name
                // unchanged, so a row moved from 2 back to 1 keeps its earlier name until
                // send_status_name is set as well.
                if (_send_status == 2)
                {
                    // Assigned through the property, so send_status_name raises its own
                    // PropertyChanged before send_status does below.
                    send_status_name = "送信済";
                }
                RaisePropertyChanged("send_status");
            }
        }
        /// <summary>
        /// 送信状態
        /// 1:未送信
        /// 2:送信済
        /// </summary>
        public string send_status_name
        {
            get { return _send_status_name; }
            set
            {
                if (_send_status_name == value) { return; }
                _send_status_name = value;
                RaisePropertyChanged("send_status_name");
            }
        }
        /// <summary>
        /// ダウンロード回数
        /// </summary>
        public int? download_count
        {
            get { return _download_count; }
            set
            {
                // download_count is a stored value separate from download_click and download_all;
                // disp_download_status_name does not read it.
                if (_download_count == value) { return; }

                _download_count = value;
                RaisePropertyChanged("download_count");
            }
        }
        /// <summary>
        /// 未DL:1 / DL済：2
        /// </summary>
        public int? download_status
        {
            get { return _download_status; }
            set
            {
                // download_status, 1 or 2 per the note above, and download_status_name are set
                // independently; neither setter updates the other.
                if (_download_status == value) { return; }

                _download_status = value;
                RaisePropertyChanged("download_status");
            }
        }
        /// <summary>
        /// 未DL:1 / DL済：2
        /// </summary>
        public string download_status_name
        {
            get { return _download_status_name; }
            set
            {
                if (_download_status_name == value) { return; }
                _download_status_name = value;
                RaisePropertyChanged("download_status_name");
            }
        }
        /// <summary>
        /// 未DL:1 / DL済：2
        /// </summary>
        public string disp_download_status_name
        {
            get {
                // Lifted comparisons on int?: a null in either counter makes its test false and
                // the plain name is returned. The suffix appears only when the total exceeds one
                // and at least one click is counted.
                if (download_all > 1 && download_click > 0)
                {
                    // Example: name "A", download_click 2 and download_all 3 give "A(2/3)"; with
                    // download_all 1 the suffix is dropped and "A" is returned.
                    return download_status_name + "(" + download_click + "/" + download_all + ")";
                }
                // Computed on every read and never announced: changing download_click,
                // download_all or download_status_name raises only their own names, so a listener
                // sees new text only when it reads this property again.
                return download_status_name;
            }
        }
        /// <summary>
        /// ダウンロード回数(クリック)
        /// </summary>
        public int? download_click
        {
            get { return _download_click; }
            set
            {
                if (_download_click == value) { return; }

                _download_click = value;
                RaisePropertyChanged("download_click");
            }
        }
        /// <summary>
        /// ダウンロード回数(全体)
        /// </summary>
        public int? download_all
        {
            get { return _download_all; }
            set
            {
                if (_download_all == value) { return; }

                _download_all = value;
                RaisePropertyChanged("download_all");
            }
        }
        /// <summary>
        /// 納品日
        /// </summary>
        public DateTime? receipt_date
        {
            get { return _receipt_date; }
            set
            {
                if (_receipt_date == value) { return; }

                // receipt_date is a separate date from document_date and output_date; all three
                // compare by ticks in their setters.
                _receipt_date = value;
                RaisePropertyChanged("receipt_date");
            }
        }
        /// <summary>
        /// 概要
        /// </summary>
        public string summary
        {
            get { return _summary; }
            set
            {
                if (_summary == value) { return; }
                _summary = value;
                RaisePropertyChanged("summary");
            }
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string fileName
        {
            get { return _fileName; }
            set
            {
                // fileName starts empty rather than null, and nothing here ties it to s3_file.
                if (_fileName == value) { return; }
                _fileName = value;
                RaisePropertyChanged("fileName");
            }
        }

        /// <summary> 作成者ID </summary>
        public int? created_user
        {
            get { return _created_user; }
            set
            {
                if (_created_user == value) { return; }

                _created_user = value;
                RaisePropertyChanged("created_user");
            }
        }
        /// <summary> 登録日時 </summary>
        public DateTime? created_at
        {
            get { return _created_at; }
            set
            {
                if (_created_at == value) { return; }

                _created_at = value;
                RaisePropertyChanged("created_at");
            }
        }
        /// <summary> 更新者ID </summary>
        public int? updated_user
        {
            get { return _updated_user; }
            set
            {
                if (_updated_user == value) { return; }

                _updated_user = value;
                RaisePropertyChanged("updated_user");
            }
        }
        /// <summary> 更新日時 </summary>
        public DateTime? updated_at
        {
            get { return _updated_at; }
            set
            {
                if (_updated_at == value) { return; }

                _updated_at = value;
                RaisePropertyChanged("updated_at");
            }
        }
        /// <summary> 削除日時 </summary>
        public DateTime? deleted_at
        {
            get { return _deleted_at; }
            set
            {
                // deleted_at is separate from delete_date above; neither setter touches the other.
                if (_deleted_at == value) { return; }

                _deleted_at = value;
                RaisePropertyChanged("deleted_at");
            }
        }
        /// <summary> IsChecked </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsChecked
        {
            // IsChecked and IsChanged carry JsonIgnore, so Json.NET neither writes nor reads them;
            // they exist only on the object in memory.
            get { return _IsChecked; }
            set
            {
                // Assigning the current check state returns early, so setting a row to the value
                // it already has raises nothing.
                if (_IsChecked == value) { return; }

                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// IsChanged
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) { return; }
                // IsChanged is a plain flag: nothing in this class sets it when another property
                // changes, so it is true only when assigned directly.
                _IsChanged = value;
                RaisePropertyChanged("IsChanged");
            }
        }

        /// <summary> 編集可否フラグ </summary>
        public int lock_flag
        {
            get { return _lock_flag; }
            set
            {
                // Reassigning the current value returns here, so BackColor is left alone even if
                // it was changed directly in between.
                if (_lock_flag == value) { return; }
                _lock_flag = value;
                // 編集可否フラグが 1 の場合に色を変更
                if(_lock_flag == 1)
                {
                    // Rule: lock_flag 1 gives grey "#A6A6A6"; 0, 2 or any other value gives
                    // "transparent".
                    BackColor = "#A6A6A6"; // グレー
                }
                else
                {
                    BackColor = "transparent";
                }
                // BackColor is updated and announced before lock_flag itself, so a handler
                // reacting to lock_flag already sees the matching colour.
                RaisePropertyChanged("lock_flag");
            }
        }

        /// <summary> 背景色 </summary>
        public string BackColor
        {
            get { return _backColor; }
            set
            {
                // BackColor holds a colour string such as "transparent" or "#A6A6A6"; direct
                // assignment is accepted and lasts until lock_flag next changes.
                if (_backColor == value) { return; }
                _backColor = value;
                RaisePropertyChanged("BackColor");
            }
        }
    }
}

/*
 * Holds a supplier-related record's fields and extra criteria as bindable properties. These
 * include codes and names, a prefecture and closing-date number, an invoice date with a from/to
 * pair, two flags, and fourteen m_client_name_ fields in name/number pairs. The properties down to
 * IsGlimpse skip unchanged values before calling RaisePropertyChanged. All fourteen m_client_name_
 * setters store the value and notify on every assignment.
 */
using Livet;
namespace PeldeRel.Models.Conditions {
	/// <summary>
	/// With no constructor, id starts at 0, IsGlimpse at true, IsContinuation at false, and every
	/// string and nullable field at null.
	/// </summary>
	public class m_suppliersCustomerCondition : NotificationObject {
		#region プロパティ
		private int _id;
		public int id {
			get { return _id; }
			set {
				// id is a plain int, so it can never be null. Assigning 0 to a fresh instance
				// raises nothing because 0 is already stored.
				if(_id == value) return;
				this._id = value;
				this.RaisePropertyChanged();
			}
		}

		private string _supplier_cd;
		public string supplier_cd {
			get { return _supplier_cd; }
			set {
				if(_supplier_cd == value) return;
				this._supplier_cd = value;
				this.RaisePropertyChanged();
			}
		}

		private string _supplier_name;
		public string supplier_name {
			get { return _supplier_name; }
			set {
				if(_supplier_name == value) return;
				this._supplier_name = value;
				this.RaisePropertyChanged();
			}
		}

		private string _supplier_kana;
		public string supplier_kana {
			get { return _supplier_kana; }
			set {
				if(_supplier_kana == value) return;
				this._supplier_kana = value;
				this.RaisePropertyChanged();
			}
		}
		private string _tell_number;
		public string tell_number {
			get { return _tell_number; }
			set {
				if(_tell_number == value) return;
				this._tell_number = value;
				this.RaisePropertyChanged();
			}
		}

		/// <summary>
		/// int? equality treats null as its own value: null to 5 notifies, and null over null does
		/// not.
		/// </summary>
		private int? _m_prefecture_id;
		public int? m_prefecture_id {
			get { return _m_prefecture_id; }
			set {
				if(_m_prefecture_id == value) return;
				this._m_prefecture_id = value;
				this.RaisePropertyChanged();
			}
		}

		private string _address;
		public string address {
			get { return _address; }
			set {
				if(_address == value) return;
				this._address = value;
				this.RaisePropertyChanged();
			}
		}

		private int? _closing_date;
		public int? closing_date {
			get { return _closing_date; }
			set {
				if(_closing_date == value) return;
				this._closing_date = value;
				this.RaisePropertyChanged();
			}
		}

		private System.DateTime? _last_project_slip_invoice_date;
		public System.DateTime? last_project_slip_invoice_date {
			get { return _last_project_slip_invoice_date; }
			set {
				// DateTime? equality compares only the tick count, so two values that differ only
				// in DateTimeKind count as equal and raise no event.
				if(_last_project_slip_invoice_date == value) return;
				this._last_project_slip_invoice_date = value;
				this.RaisePropertyChanged();
			}
		}

		/// <summary>
		/// The from and to bounds are set separately, and nothing checks their order, so from may
		/// be later than to. Either bound may also be null on its own.
		/// </summary>
		private System.DateTime? _last_project_slip_invoice_date_from;
		public System.DateTime? last_project_slip_invoice_date_from {
			get { return _last_project_slip_invoice_date_from; }
			set {
				if(_last_project_slip_invoice_date_from == value) return;
				this._last_project_slip_invoice_date_from = value;
				this.RaisePropertyChanged();
			}
		}
		private System.DateTime? _last_project_slip_invoice_date_to;
		public System.DateTime? last_project_slip_invoice_date_to {
			get { return _last_project_slip_invoice_date_to; }
			set {
				if(_last_project_slip_invoice_date_to == value) return;
				this._last_project_slip_invoice_date_to = value;
				this.RaisePropertyChanged();
			}
		}





		private bool _isContinuation;
		public bool IsContinuation {
			get { return _isContinuation; }
			set {
				if (value == _isContinuation)
					return;
				_isContinuation = value;
				RaisePropertyChanged();
			} 
		}

		/// <summary>
		/// The initializer makes the starting value true, so the first assignment of true is
		/// ignored and only false produces an event.
		/// </summary>
		private bool _isGlimpse = true;
		public bool IsGlimpse {
			get { return _isGlimpse; }
			set {
				if (value == _isGlimpse)
					return;
				_isGlimpse = value;
				RaisePropertyChanged();
			}
		}
		private string _m_client_name_info_name;
		public string m_client_name_info_name {
			get { return _m_client_name_info_name; }
			set {
				// There is no equality check here, so each assignment raises PropertyChanged, even
				// when it repeats the current value or sets null over null.
				_m_client_name_info_name = value;
				RaisePropertyChanged();
			}
		}
		/// <summary>
		/// The number and its _name string are separate fields. Setting one does not update the
		/// other, so they can disagree unless the caller sets both.
		/// </summary>
		private int? _m_client_name_info;
		public int? m_client_name_info {
			get { return _m_client_name_info; }
			set {
				_m_client_name_info = value;
				RaisePropertyChanged();
			}
		}
		private string _m_client_name_lank_name;
		public string m_client_name_lank_name {
			get { return _m_client_name_lank_name; }
			set {
				_m_client_name_lank_name = value;
				RaisePropertyChanged();
			}
		}
		private int? _m_client_name_lank;
		public int? m_client_name_lank {
			get { return _m_client_name_lank; }
			set {
				_m_client_name_lank = value;
				RaisePropertyChanged();
			}
		}

		private string _m_client_name_id1_name;
		public string m_client_name_id1_name {
			get { return _m_client_name_id1_name; }
			set {
				_m_client_name_id1_name = value;
				RaisePropertyChanged();
			}
		}
		private int? _m_client_name_id1;
		public int? m_client_name_id1 {
			get { return _m_client_name_id1; }
			set {
				_m_client_name_id1 = value;
				RaisePropertyChanged();
			}
		}
		private string _m_client_name_id2_name;
		public string m_client_name_id2_name {
			get { return _m_client_name_id2_name; }
			set {
				_m_client_name_id2_name = value;
				RaisePropertyChanged();
			}
		}
		private int? _m_client_name_id2;
		public int? m_client_name_id2 {
			get { return _m_client_name_id2; }
			set {
				_m_client_name_id2 = value;
				RaisePropertyChanged();
			}
		}

		private string _m_client_name_id3_name;
		public string m_client_name_id3_name {
			get { return _m_client_name_id3_name; }
			set {
				_m_client_name_id3_name = value;
				RaisePropertyChanged();
			}
		}
		private int? _m_client_name_id3;
		public int? m_client_name_id3 {
			get { return _m_client_name_id3; }
			set {
				_m_client_name_id3 = value;
				RaisePropertyChanged();
			}
		}

		private string _m_client_name_id4_name;
		public string m_client_name_id4_name {
			get { return _m_client_name_id4_name; }
			set {
				_m_client_name_id4_name = value;
				RaisePropertyChanged();
			}
		}
		private int? _m_client_name_id4;
		public int? m_client_name_id4 {
			get { return _m_client_name_id4; }
			set {
				_m_client_name_id4 = value;
				RaisePropertyChanged();
			}
		}

		private string _m_client_name_id5_name;
		public string m_client_name_id5_name {
			get { return _m_client_name_id5_name; }
			set {
				_m_client_name_id5_name = value;
				RaisePropertyChanged();
			}
		}
		/// <summary>
		/// Like the other m_client_name_ setters, this one notifies on every assignment, so code
		/// that writes the same value repeatedly sends one event per write.
		/// </summary>
		private int? _m_client_name_id5;
		public int? m_client_name_id5 {
			get { return _m_client_name_id5; }
			set {
				_m_client_name_id5 = value;
				RaisePropertyChanged();
			}
		}
		#endregion
	}
}

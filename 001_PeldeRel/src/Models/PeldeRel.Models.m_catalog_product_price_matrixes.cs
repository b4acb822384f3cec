using System;

namespace PeldeRel.Models
{
	/// <summary>
	/// 価格マトリックス(商品グループに対し、サイズ、商品規格での組み合わせで価格マスター以外に商品の二次元価格表を持った場合に利用する前提の情報)を扱うクラスです
	/// </summary>
	public class m_catalog_product_price_matrixes : Livet.NotificationObject
	{
		/// <summary>
		/// Every property below follows one pattern. It compares with the current value, stores the
		/// new value, then raises change notification under the property's own name.
		/// </summary>
		private int _id;
		/// <summary>
		/// 
		/// 項目名 : 
		/// 物理名 : id
		/// 属性 : int(11)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public int id
		{
			get { return this._id; }
			set 
			{
				// Assigning the current value is a no-op and raises nothing.
				if(_id == value)
					return;
				this._id = value;
				// The field is written before the event, so handlers that read id see the new
				// value. The string must match the property name exactly. Bindings listen for this
				// name, so renaming the property without changing the string leaves bound screens
				// stale.
				this.RaisePropertyChanged("id");
			}
		}

		private int _m_catalog_product_id;
		/// <summary>
		/// 
		/// 項目名 : 商品グループID
		/// 物理名 : m_catalog_product_id
		/// 属性 : int(11)
		/// Identity : 
		/// PKEY : 
		/// NULL : 〇
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public int m_catalog_product_id
		{
			get { return this._m_catalog_product_id; }
			set 
			{
				if(_m_catalog_product_id == value)
					return;
				this._m_catalog_product_id = value;
				this.RaisePropertyChanged("m_catalog_product_id");
			}
		}

		private string _col_name;
		/// <summary>
		/// 
		/// 項目名 : 列タイトル
		/// 物理名 : col_name
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_name
		{
			get { return this._col_name; }
			set 
			{
				// String == compares contents ordinally, so an equal string in a different
				// instance raises nothing. Null and the empty string count as different values.
				if(_col_name == value)
					return;
				this._col_name = value;
				this.RaisePropertyChanged("col_name");
			}
		}

		private string _row_name;
		/// <summary>
		/// 
		/// 項目名 : 行タイトル
		/// 物理名 : row_name
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_name
		{
			get { return this._row_name; }
			set 
			{
				if(_row_name == value)
					return;
				this._row_name = value;
				this.RaisePropertyChanged("row_name");
			}
		}

		private int _col_count;
		/// <summary>
		/// 
		/// 項目名 : 列数
		/// 物理名 : col_count
		/// 属性 : int(3)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public int col_count
		{
			get { return this._col_count; }
			set 
			{
				// Any int is stored, including zero or negative. Nothing here limits it to the
				// eight title and value slots or checks it against row_count.
				if(_col_count == value)
					return;
				this._col_count = value;
				this.RaisePropertyChanged("col_count");
			}
		}

		private int _row_count;
		/// <summary>
		/// 
		/// 項目名 : 行数
		/// 物理名 : row_count
		/// 属性 : int(3)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public int row_count
		{
			get { return this._row_count; }
			set 
			{
				// Any int is stored, including zero or negative. Nothing here limits it to the
				// eight slots or checks it against col_count.
				if(_row_count == value)
					return;
				this._row_count = value;
				this.RaisePropertyChanged("row_count");
			}
		}

		private string _row1;
		/// <summary>
		/// 
		/// 項目名 : 値1列目
		/// 物理名 : row1
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row1
		{
			// Each of row1 to row8 notifies only under its own name. A screen that redraws the
			// whole grid must listen to all eight.
			get { return this._row1; }
			set 
			{
				if(_row1 == value)
					return;
				this._row1 = value;
				this.RaisePropertyChanged("row1");
			}
		}

		private string _row2;
		/// <summary>
		/// 
		/// 項目名 : 値2列目
		/// 物理名 : row2
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row2
		{
			get { return this._row2; }
			set 
			{
				if(_row2 == value)
					return;
				this._row2 = value;
				this.RaisePropertyChanged("row2");
			}
		}

		private string _row3;
		/// <summary>
		/// 
		/// 項目名 : 値3列目
		/// 物理名 : row3
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row3
		{
			get { return this._row3; }
			set 
			{
				if(_row3 == value)
					return;
				this._row3 = value;
				this.RaisePropertyChanged("row3");
			}
		}

		private string _row4;
		/// <summary>
		/// 
		/// 項目名 : 値4列目
		/// 物理名 : row4
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row4
		{
			get { return this._row4; }
			set 
			{
				if(_row4 == value)
					return;
				this._row4 = value;
				this.RaisePropertyChanged("row4");
			}
		}

		private string _row5;
		/// <summary>
		/// 
		/// 項目名 : 値5列目
		/// 物理名 : row5
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row5
		{
			get { return this._row5; }
			set 
			{
				if(_row5 == value)
					return;
				this._row5 = value;
				this.RaisePropertyChanged("row5");
			}
		}

		private string _row6;
		/// <summary>
		/// 
		/// 項目名 : 値6列目
		/// 物理名 : row6
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row6
		{
			get { return this._row6; }
			set 
			{
				if(_row6 == value)
					return;
				this._row6 = value;
				this.RaisePropertyChanged("row6");
			}
		}

		private string _row7;
		/// <summary>
		/// 
		/// 項目名 : 値7列目
		/// 物理名 : row7
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row7
		{
			get { return this._row7; }
			set 
			{
				if(_row7 == value)
					return;
				this._row7 = value;
				this.RaisePropertyChanged("row7");
			}
		}

		private string _row8;
		/// <summary>
		/// 
		/// 項目名 : 値8列目
		/// 物理名 : row8
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row8
		{
			get { return this._row8; }
			set 
			{
				if(_row8 == value)
					return;
				this._row8 = value;
				this.RaisePropertyChanged("row8");
			}
		}

		private string _col_item_name1;
		/// <summary>
		/// 
		/// 項目名 : 列項目名1
		/// 物理名 : col_item_name1
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_item_name1
		{
			// Titles col_item_name1 to col_item_name8 notify one by one. Changing col_count does
			// not raise anything for them, and they raise nothing for it.
			get { return this._col_item_name1; }
			set 
			{
				if(_col_item_name1 == value)
					return;
				this._col_item_name1 = value;
				this.RaisePropertyChanged("col_item_name1");
			}
		}

		private string _col_item_name2;
		/// <summary>
		/// 
		/// 項目名 : 列項目名2
		/// 物理名 : col_item_name2
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_item_name2
		{
			get { return this._col_item_name2; }
			set 
			{
				if(_col_item_name2 == value)
					return;
				this._col_item_name2 = value;
				this.RaisePropertyChanged("col_item_name2");
			}
		}

		private string _col_item_name3;
		/// <summary>
		/// 
		/// 項目名 : 列項目名3
		/// 物理名 : col_item_name3
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_item_name3
		{
			get { return this._col_item_name3; }
			set 
			{
				if(_col_item_name3 == value)
					return;
				this._col_item_name3 = value;
				this.RaisePropertyChanged("col_item_name3");
			}
		}

		private string _col_item_name4;
		/// <summary>
		/// 
		/// 項目名 : 列項目名4
		/// 物理名 : col_item_name4
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_item_name4
		{
			get { return this._col_item_name4; }
			set 
			{
				if(_col_item_name4 == value)
					return;
				this._col_item_name4 = value;
				this.RaisePropertyChanged("col_item_name4");
			}
		}

		private string _col_item_name5;
		/// <summary>
		/// 
		/// 項目名 : 列項目名5
		/// 物理名 : col_item_name5
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_item_name5
		{
			get { return this._col_item_name5; }
			set 
			{
				if(_col_item_name5 == value)
					return;
				this._col_item_name5 = value;
				this.RaisePropertyChanged("col_item_name5");
			}
		}

		private string _col_item_name6;
		/// <summary>
		/// 
		/// 項目名 : 列項目名6
		/// 物理名 : col_item_name6
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_item_name6
		{
			get { return this._col_item_name6; }
			set 
			{
				if(_col_item_name6 == value)
					return;
				this._col_item_name6 = value;
				this.RaisePropertyChanged("col_item_name6");
			}
		}

		private string _col_item_name7;
		/// <summary>
		/// 
		/// 項目名 : 列項目名7
		/// 物理名 : col_item_name7
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_item_name7
		{
			get { return this._col_item_name7; }
			set 
			{
				if(_col_item_name7 == value)
					return;
				this._col_item_name7 = value;
				this.RaisePropertyChanged("col_item_name7");
			}
		}

		private string _col_item_name8;
		/// <summary>
		/// 
		/// 項目名 : 列項目名8
		/// 物理名 : col_item_name8
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string col_item_name8
		{
			get { return this._col_item_name8; }
			set 
			{
				if(_col_item_name8 == value)
					return;
				this._col_item_name8 = value;
				this.RaisePropertyChanged("col_item_name8");
			}
		}

		private string _row_item_name1;
		/// <summary>
		/// 
		/// 項目名 : 行項目名1
		/// 物理名 : row_item_name1
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_item_name1
		{
			// Titles row_item_name1 to row_item_name8 notify one by one. Changing row_count does
			// not raise anything for them, and they raise nothing for it.
			get { return this._row_item_name1; }
			set 
			{
				if(_row_item_name1 == value)
					return;
				this._row_item_name1 = value;
				this.RaisePropertyChanged("row_item_name1");
			}
		}

		private string _row_item_name2;
		/// <summary>
		/// 
		/// 項目名 : 行項目名2
		/// 物理名 : row_item_name2
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_item_name2
		{
			get { return this._row_item_name2; }
			set 
			{
				if(_row_item_name2 == value)
					return;
				this._row_item_name2 = value;
				this.RaisePropertyChanged("row_item_name2");
			}
		}

		private string _row_item_name3;
		/// <summary>
		/// 
		/// 項目名 : 行項目名3
		/// 物理名 : row_item_name3
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_item_name3
		{
			get { return this._row_item_name3; }
			set 
			{
				if(_row_item_name3 == value)
					return;
				this._row_item_name3 = value;
				this.RaisePropertyChanged("row_item_name3");
			}
		}

		private string _row_item_name4;
		/// <summary>
		/// 
		/// 項目名 : 行項目名4
		/// 物理名 : row_item_name4
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_item_name4
		{
			get { return this._row_item_name4; }
			set 
			{
				if(_row_item_name4 == value)
					return;
				this._row_item_name4 = value;
				this.RaisePropertyChanged("row_item_name4");
			}
		}

		private string _row_item_name5;
		/// <summary>
		/// 
		/// 項目名 : 行項目名5
		/// 物理名 : row_item_name5
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_item_name5
		{
			get { return this._row_item_name5; }
			set 
			{
				if(_row_item_name5 == value)
					return;
				this._row_item_name5 = value;
				this.RaisePropertyChanged("row_item_name5");
			}
		}

		private string _row_item_name6;
		/// <summary>
		/// 
		/// 項目名 : 行項目名6
		/// 物理名 : row_item_name6
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_item_name6
		{
			get { return this._row_item_name6; }
			set 
			{
				if(_row_item_name6 == value)
					return;
				this._row_item_name6 = value;
				this.RaisePropertyChanged("row_item_name6");
			}
		}

		private string _row_item_name7;
		/// <summary>
		/// 
		/// 項目名 : 行項目名7
		/// 物理名 : row_item_name7
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_item_name7
		{
			get { return this._row_item_name7; }
			set 
			{
				if(_row_item_name7 == value)
					return;
				this._row_item_name7 = value;
				this.RaisePropertyChanged("row_item_name7");
			}
		}

		private string _row_item_name8;
		/// <summary>
		/// 
		/// 項目名 : 行項目名8
		/// 物理名 : row_item_name8
		/// 属性 : varchar(64)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public string row_item_name8
		{
			get { return this._row_item_name8; }
			set 
			{
				if(_row_item_name8 == value)
					return;
				this._row_item_name8 = value;
				this.RaisePropertyChanged("row_item_name8");
			}
		}

		private Nullable<int> _created_user;
		/// <summary>
		/// 
		/// 項目名 : 
		/// 物理名 : created_user
		/// 属性 : int(11)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public Nullable<int> created_user
		{
			get { return this._created_user; }
			set 
			{
				// Lifted int equality treats null and 0 as different, so going from unset to 0
				// notifies.
				if(_created_user == value)
					return;
				this._created_user = value;
				this.RaisePropertyChanged("created_user");
			}
		}

		private Nullable<System.DateTime> _created_at;
		/// <summary>
		/// 
		/// 項目名 : 
		/// 物理名 : created_at
		/// 属性 : datetime
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public Nullable<System.DateTime> created_at
		{
			get { return this._created_at; }
			set 
			{
				// DateTime equality compares ticks only and ignores Kind. Assigning the same
				// instant with a different Kind raises nothing and keeps the old Kind. Two nulls
				// compare equal, and null against a value does not.
				if(_created_at == value)
					return;
				this._created_at = value;
				this.RaisePropertyChanged("created_at");
			}
		}

		private Nullable<int> _updated_user;
		/// <summary>
		/// 
		/// 項目名 : 
		/// 物理名 : updated_user
		/// 属性 : int(11)
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public Nullable<int> updated_user
		{
			get { return this._updated_user; }
			set 
			{
				if(_updated_user == value)
					return;
				this._updated_user = value;
				this.RaisePropertyChanged("updated_user");
			}
		}

		private Nullable<System.DateTime> _updated_at;
		/// <summary>
		/// 
		/// 項目名 : 
		/// 物理名 : updated_at
		/// 属性 : datetime
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public Nullable<System.DateTime> updated_at
		{
			get { return this._updated_at; }
			set 
			{
				// As with created_at, a value that differs only in DateTime.Kind counts as
				// unchanged and is dropped.
				if(_updated_at == value)
					return;
				this._updated_at = value;
				this.RaisePropertyChanged("updated_at");
			}
		}

		private Nullable<System.DateTime> _deleted_at;
		/// <summary>
		/// 
		/// 項目名 : 
		/// 物理名 : deleted_at
		/// 属性 : datetime
		/// Identity : 
		/// PKEY : 
		/// NULL : 
		/// 規定値 : 
		/// 説明 : 
		/// </summary>
		public Nullable<System.DateTime> deleted_at
		{
			get { return this._deleted_at; }
			set 
			{
				// Clearing a set value to null counts as a change and notifies, but assigning null
				// again does not.
				if(_deleted_at == value)
					return;
				this._deleted_at = value;
				this.RaisePropertyChanged("deleted_at");
			}
		}

	}
}

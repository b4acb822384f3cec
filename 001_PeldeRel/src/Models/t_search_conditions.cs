/*
 * Holds a search condition record as a bindable object: identifying integers, a name, sixty free
 * text slots, and audit values for creation, update and deletion. Every property follows the same
 * pattern: a private backing field, an equality check that returns early when nothing changes, the
 * assignment, and a PropertyChanged raise that passes the property's name as a string literal. The
 * class has no logic beyond that and gives the slots no meaning. No value is filled in
 * automatically, so callers decide what each value holds and when the audit values are set.
 */
using System;
using System.Windows;


namespace PeldeRel.Models
{ 
/// <summary>
/// Derives from Livet's NotificationObject, whose RaisePropertyChanged every setter below calls.
/// Renaming any property means renaming its string literal too, since a mismatch leaves bindings to
/// that property without updates.
/// </summary>
public class t_search_conditions : Livet.NotificationObject
{

    #region 業務ロジック(ビジネスロジック)

    
    /// <summary>
    /// A plain int, so a new instance holds 0, and setting 0 on it raises no event.
    /// </summary>
    private int _id;
    public int id
    {
        get { return this._id; }
        set
        {
            // For example, if id is 5 and 5 is assigned again, the setter returns here and no
            // PropertyChanged fires; assigning 6 stores it and raises the event for id.
            if (this._id == value) return;
            this._id = value;
            // The event is raised after the field is written, so a handler that reads id sees the
            // new value rather than the old one.
            RaisePropertyChanged("id");
        }
    }
    
    /// <summary>
    /// Also a non-nullable int. The class accepts any value, negative ones included, and checks
    /// none of them against anything.
    /// </summary>
    private int _m_contract_id;
    public int m_contract_id
    {
        get { return this._m_contract_id; }
        set
        {
            if (this._m_contract_id == value) return;
            this._m_contract_id = value;
            RaisePropertyChanged("m_contract_id");
        }
    }
    
    /// <summary>
    /// search_type is an unrestricted int. Nothing here limits it to a set of values, so its
    /// meaning and range come only from the code that sets and reads it.
    /// </summary>
    private int _search_type;
    public int search_type
    {
        get { return this._search_type; }
        set
        {
            // Assigning the current search_type again returns here, so resetting it to the value
            // it already has does not trigger bound views.
            if (this._search_type == value) return;
            this._search_type = value;
            RaisePropertyChanged("search_type");
        }
    }
    
    /// <summary>
    /// Non-nullable like the other identifiers, so this value cannot be null and stays at 0 until
    /// set.
    /// </summary>
    private int _m_login_users_staff_id;
    public int m_login_users_staff_id
    {
        get { return this._m_login_users_staff_id; }
        set
        {
            if (this._m_login_users_staff_id == value) return;
            this._m_login_users_staff_id = value;
            RaisePropertyChanged("m_login_users_staff_id");
        }
    }
    
    /// <summary>
    /// search_name starts as null. The setter compares strings by content, ordinally and
    /// case-sensitively, so changing only the letter case counts as a change and raises
    /// PropertyChanged.
    /// </summary>
    private string _search_name;
    public string search_name
    {
        get { return this._search_name; }
        set
        {
            if (this._search_name == value) return;
            this._search_name = value;
            RaisePropertyChanged("search_name");
        }
    }
    
    /// <summary>
    /// value1 is the first of sixty string slots running up to value60, all identical in shape. A
    /// number or date stored in any slot travels as text, so whoever writes it and whoever reads it
    /// must convert it the same way.
    /// </summary>
    private string _value1;
    public string value1
    {
        get { return this._value1; }
        set
        {
            // Null and an empty string are different values here, so switching a slot between them
            // raises PropertyChanged even though both look blank.
            if (this._value1 == value) return;
            this._value1 = value;
            RaisePropertyChanged("value1");
        }
    }
    
    private string _value2;
    public string value2
    {
        get { return this._value2; }
        set
        {
            if (this._value2 == value) return;
            this._value2 = value;
            RaisePropertyChanged("value2");
        }
    }
    
    private string _value3;
    public string value3
    {
        get { return this._value3; }
        set
        {
            if (this._value3 == value) return;
            this._value3 = value;
            RaisePropertyChanged("value3");
        }
    }
    
    private string _value4;
    public string value4
    {
        get { return this._value4; }
        set
        {
            if (this._value4 == value) return;
            this._value4 = value;
            RaisePropertyChanged("value4");
        }
    }
    
    private string _value5;
    public string value5
    {
        get { return this._value5; }
        set
        {
            if (this._value5 == value) return;
            this._value5 = value;
            RaisePropertyChanged("value5");
        }
    }
    
    private string _value6;
    public string value6
    {
        get { return this._value6; }
        set
        {
            if (this._value6 == value) return;
            this._value6 = value;
            RaisePropertyChanged("value6");
        }
    }
    
    private string _value7;
    public string value7
    {
        get { return this._value7; }
        set
        {
            if (this._value7 == value) return;
            this._value7 = value;
            RaisePropertyChanged("value7");
        }
    }
    
    private string _value8;
    public string value8
    {
        get { return this._value8; }
        set
        {
            if (this._value8 == value) return;
            this._value8 = value;
            RaisePropertyChanged("value8");
        }
    }
    
    private string _value9;
    public string value9
    {
        get { return this._value9; }
        set
        {
            if (this._value9 == value) return;
            this._value9 = value;
            RaisePropertyChanged("value9");
        }
    }
    
    /// <summary>
    /// The slots are separate properties with no indexer or collection, so reaching slot n by its
    /// number takes code per slot or reflection by property name.
    /// </summary>
    private string _value10;
    public string value10
    {
        get { return this._value10; }
        set
        {
            if (this._value10 == value) return;
            this._value10 = value;
            RaisePropertyChanged("value10");
        }
    }
    
    private string _value11;
    public string value11
    {
        get { return this._value11; }
        set
        {
            if (this._value11 == value) return;
            this._value11 = value;
            RaisePropertyChanged("value11");
        }
    }
    
    private string _value12;
    public string value12
    {
        get { return this._value12; }
        set
        {
            if (this._value12 == value) return;
            this._value12 = value;
            RaisePropertyChanged("value12");
        }
    }
    
    private string _value13;
    public string value13
    {
        get { return this._value13; }
        set
        {
            if (this._value13 == value) return;
            this._value13 = value;
            RaisePropertyChanged("value13");
        }
    }
    
    private string _value14;
    public string value14
    {
        get { return this._value14; }
        set
        {
            if (this._value14 == value) return;
            this._value14 = value;
            RaisePropertyChanged("value14");
        }
    }
    
    private string _value15;
    public string value15
    {
        get { return this._value15; }
        set
        {
            if (this._value15 == value) return;
            this._value15 = value;
            RaisePropertyChanged("value15");
        }
    }
    
    private string _value16;
    public string value16
    {
        get { return this._value16; }
        set
        {
            if (this._value16 == value) return;
            this._value16 = value;
            RaisePropertyChanged("value16");
        }
    }
    
    private string _value17;
    public string value17
    {
        get { return this._value17; }
        set
        {
            if (this._value17 == value) return;
            this._value17 = value;
            RaisePropertyChanged("value17");
        }
    }
    
    private string _value18;
    public string value18
    {
        get { return this._value18; }
        set
        {
            if (this._value18 == value) return;
            this._value18 = value;
            RaisePropertyChanged("value18");
        }
    }
    
    private string _value19;
    public string value19
    {
        get { return this._value19; }
        set
        {
            if (this._value19 == value) return;
            this._value19 = value;
            RaisePropertyChanged("value19");
        }
    }
    
    /// <summary>
    /// Each slot raises only its own name, so a change to one slot never refreshes bindings that
    /// read another slot.
    /// </summary>
    private string _value20;
    public string value20
    {
        get { return this._value20; }
        set
        {
            if (this._value20 == value) return;
            this._value20 = value;
            RaisePropertyChanged("value20");
        }
    }
    
    private string _value21;
    public string value21
    {
        get { return this._value21; }
        set
        {
            if (this._value21 == value) return;
            this._value21 = value;
            RaisePropertyChanged("value21");
        }
    }
    
    private string _value22;
    public string value22
    {
        get { return this._value22; }
        set
        {
            if (this._value22 == value) return;
            this._value22 = value;
            RaisePropertyChanged("value22");
        }
    }
    
    private string _value23;
    public string value23
    {
        get { return this._value23; }
        set
        {
            if (this._value23 == value) return;
            this._value23 = value;
            RaisePropertyChanged("value23");
        }
    }
    
    private string _value24;
    public string value24
    {
        get { return this._value24; }
        set
        {
            if (this._value24 == value) return;
            this._value24 = value;
            RaisePropertyChanged("value24");
        }
    }
    
    private string _value25;
    public string value25
    {
        get { return this._value25; }
        set
        {
            if (this._value25 == value) return;
            this._value25 = value;
            RaisePropertyChanged("value25");
        }
    }
    
    private string _value26;
    public string value26
    {
        get { return this._value26; }
        set
        {
            if (this._value26 == value) return;
            this._value26 = value;
            RaisePropertyChanged("value26");
        }
    }
    
    private string _value27;
    public string value27
    {
        get { return this._value27; }
        set
        {
            if (this._value27 == value) return;
            this._value27 = value;
            RaisePropertyChanged("value27");
        }
    }
    
    private string _value28;
    public string value28
    {
        get { return this._value28; }
        set
        {
            if (this._value28 == value) return;
            this._value28 = value;
            RaisePropertyChanged("value28");
        }
    }
    
    private string _value29;
    public string value29
    {
        get { return this._value29; }
        set
        {
            if (this._value29 == value) return;
            this._value29 = value;
            RaisePropertyChanged("value29");
        }
    }
    
    /// <summary>
    /// No length limit applies; any string, however long, is stored exactly as given.
    /// </summary>
    private string _value30;
    public string value30
    {
        get { return this._value30; }
        set
        {
            if (this._value30 == value) return;
            this._value30 = value;
            RaisePropertyChanged("value30");
        }
    }
    
    private string _value31;
    public string value31
    {
        get { return this._value31; }
        set
        {
            if (this._value31 == value) return;
            this._value31 = value;
            RaisePropertyChanged("value31");
        }
    }
    
    private string _value32;
    public string value32
    {
        get { return this._value32; }
        set
        {
            if (this._value32 == value) return;
            this._value32 = value;
            RaisePropertyChanged("value32");
        }
    }
    
    private string _value33;
    public string value33
    {
        get { return this._value33; }
        set
        {
            if (this._value33 == value) return;
            this._value33 = value;
            RaisePropertyChanged("value33");
        }
    }
    
    private string _value34;
    public string value34
    {
        get { return this._value34; }
        set
        {
            if (this._value34 == value) return;
            this._value34 = value;
            RaisePropertyChanged("value34");
        }
    }
    
    private string _value35;
    public string value35
    {
        get { return this._value35; }
        set
        {
            if (this._value35 == value) return;
            this._value35 = value;
            RaisePropertyChanged("value35");
        }
    }
    
    private string _value36;
    public string value36
    {
        get { return this._value36; }
        set
        {
            if (this._value36 == value) return;
            this._value36 = value;
            RaisePropertyChanged("value36");
        }
    }
    
    private string _value37;
    public string value37
    {
        get { return this._value37; }
        set
        {
            if (this._value37 == value) return;
            this._value37 = value;
            RaisePropertyChanged("value37");
        }
    }
    
    private string _value38;
    public string value38
    {
        get { return this._value38; }
        set
        {
            if (this._value38 == value) return;
            this._value38 = value;
            RaisePropertyChanged("value38");
        }
    }
    
    private string _value39;
    public string value39
    {
        get { return this._value39; }
        set
        {
            if (this._value39 == value) return;
            this._value39 = value;
            RaisePropertyChanged("value39");
        }
    }
    
    /// <summary>
    /// Whitespace counts in the comparison, so text that differs only by a trailing space is
    /// treated as a change and raises PropertyChanged.
    /// </summary>
    private string _value40;
    public string value40
    {
        get { return this._value40; }
        set
        {
            if (this._value40 == value) return;
            this._value40 = value;
            RaisePropertyChanged("value40");
        }
    }
    
    private string _value41;
    public string value41
    {
        get { return this._value41; }
        set
        {
            if (this._value41 == value) return;
            this._value41 = value;
            RaisePropertyChanged("value41");
        }
    }
    
    private string _value42;
    public string value42
    {
        get { return this._value42; }
        set
        {
            if (this._value42 == value) return;
            this._value42 = value;
            RaisePropertyChanged("value42");
        }
    }
    
    private string _value43;
    public string value43
    {
        get { return this._value43; }
        set
        {
            if (this._value43 == value) return;
            this._value43 = value;
            RaisePropertyChanged("value43");
        }
    }
    
    private string _value44;
    public string value44
    {
        get { return this._value44; }
        set
        {
            if (this._value44 == value) return;
            this._value44 = value;
            RaisePropertyChanged("value44");
        }
    }
    
    private string _value45;
    public string value45
    {
        get { return this._value45; }
        set
        {
            if (this._value45 == value) return;
            this._value45 = value;
            RaisePropertyChanged("value45");
        }
    }
    
    private string _value46;
    public string value46
    {
        get { return this._value46; }
        set
        {
            if (this._value46 == value) return;
            this._value46 = value;
            RaisePropertyChanged("value46");
        }
    }
    
    private string _value47;
    public string value47
    {
        get { return this._value47; }
        set
        {
            if (this._value47 == value) return;
            this._value47 = value;
            RaisePropertyChanged("value47");
        }
    }
    
    private string _value48;
    public string value48
    {
        get { return this._value48; }
        set
        {
            if (this._value48 == value) return;
            this._value48 = value;
            RaisePropertyChanged("value48");
        }
    }
    
    private string _value49;
    public string value49
    {
        get { return this._value49; }
        set
        {
            if (this._value49 == value) return;
            this._value49 = value;
            RaisePropertyChanged("value49");
        }
    }
    
    private string _value50;
    public string value50
    {
        get { return this._value50; }
        set
        {
            if (this._value50 == value) return;
            this._value50 = value;
            RaisePropertyChanged("value50");
        }
    }
    
    private string _value51;
    public string value51
    {
        get { return this._value51; }
        set
        {
            if (this._value51 == value) return;
            this._value51 = value;
            RaisePropertyChanged("value51");
        }
    }
    
    private string _value52;
    public string value52
    {
        get { return this._value52; }
        set
        {
            if (this._value52 == value) return;
            this._value52 = value;
            RaisePropertyChanged("value52");
        }
    }
    
    private string _value53;
    public string value53
    {
        get { return this._value53; }
        set
        {
            if (this._value53 == value) return;
            this._value53 = value;
            RaisePropertyChanged("value53");
        }
    }
    
    private string _value54;
    public string value54
    {
        get { return this._value54; }
        set
        {
            if (this._value54 == value) return;
            this._value54 = value;
            RaisePropertyChanged("value54");
        }
    }
    
    private string _value55;
    public string value55
    {
        get { return this._value55; }
        set
        {
            if (this._value55 == value) return;
            this._value55 = value;
            RaisePropertyChanged("value55");
        }
    }
    
    private string _value56;
    public string value56
    {
        get { return this._value56; }
        set
        {
            if (this._value56 == value) return;
            this._value56 = value;
            RaisePropertyChanged("value56");
        }
    }
    
    private string _value57;
    public string value57
    {
        get { return this._value57; }
        set
        {
            if (this._value57 == value) return;
            this._value57 = value;
            RaisePropertyChanged("value57");
        }
    }
    
    private string _value58;
    public string value58
    {
        get { return this._value58; }
        set
        {
            if (this._value58 == value) return;
            this._value58 = value;
            RaisePropertyChanged("value58");
        }
    }
    
    private string _value59;
    public string value59
    {
        get { return this._value59; }
        set
        {
            if (this._value59 == value) return;
            this._value59 = value;
            RaisePropertyChanged("value59");
        }
    }
    
    /// <summary>
    /// value60 is the last slot; the class has no place for more free values.
    /// </summary>
    private string _value60;
    public string value60
    {
        get { return this._value60; }
        set
        {
            if (this._value60 == value) return;
            this._value60 = value;
            RaisePropertyChanged("value60");
        }
    }
    
    /// <summary>
    /// A nullable int, null by default. Lifted equality treats null to null as no change, but null
    /// to 0 stores 0 and raises PropertyChanged.
    /// </summary>
    private Nullable<int> _created_user;
    public Nullable<int> created_user
    {
        get { return this._created_user; }
        set
        {
            if (this._created_user == value) return;
            this._created_user = value;
            RaisePropertyChanged("created_user");
        }
    }
    
    /// <summary>
    /// A nullable DateTime. DateTime equality compares ticks only, so a new value that differs only
    /// in its DateTimeKind counts as unchanged, returns early and keeps the old value.
    /// </summary>
    private Nullable<System.DateTime> _created_at;
    public Nullable<System.DateTime> created_at
    {
        get { return this._created_at; }
        set
        {
            if (this._created_at == value) return;
            this._created_at = value;
            RaisePropertyChanged("created_at");
        }
    }
    
    /// <summary>
    /// Like created_user, this holds only what a caller assigns; no setter here updates it when
    /// another property changes.
    /// </summary>
    private Nullable<int> _updated_user;
    public Nullable<int> updated_user
    {
        get { return this._updated_user; }
        set
        {
            if (this._updated_user == value) return;
            this._updated_user = value;
            RaisePropertyChanged("updated_user");
        }
    }
    
    /// <summary>
    /// Changing other properties does not touch this timestamp; it changes only through its own
    /// setter, so callers must set it when they want an update recorded.
    /// </summary>
    private Nullable<System.DateTime> _updated_at;
    public Nullable<System.DateTime> updated_at
    {
        get { return this._updated_at; }
        set
        {
            if (this._updated_at == value) return;
            this._updated_at = value;
            RaisePropertyChanged("updated_at");
        }
    }
    
    /// <summary>
    /// Only a stored value: setting it raises PropertyChanged but has no other effect inside the
    /// class, and all other properties stay readable and writable whatever it holds.
    /// </summary>
    private Nullable<System.DateTime> _deleted_at;
    public Nullable<System.DateTime> deleted_at
    {
        get { return this._deleted_at; }
        set
        {
            if (this._deleted_at == value) return;
            this._deleted_at = value;
            RaisePropertyChanged("deleted_at");
        }
    }


    
    #endregion
} 
}

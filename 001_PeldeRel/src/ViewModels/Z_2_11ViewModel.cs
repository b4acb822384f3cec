/*
 * Dialog view model that loads the bank list once in the background and exposes it with a selected
 * record. The constructor starts the load without awaiting it, replaces Banks when the service
 * answers 200, and then sets Total and clears IsBusy. The Banks setter drops the selection when
 * the selected id is missing from the new list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Newtonsoft.Json;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    public class Z_2_11ViewModel : DialogViewModelBase
    {
        private List<m_banks> _banks = new List<m_banks>();
        public List<m_banks> Banks
        {
            get { return _banks; }
            set
            {
                // Compares references, so assigning the same list instance again raises no
                // notification.
                if (_banks == value) return;
                // Before the notification, a selected record whose id is absent from the new list
                // is cleared; for example, a selection with id 7 becomes null if no bank in the
                // new list has id 7.
                _banks = value;

                //再検索で、選択中だったレコードがグリッド一覧にない場合は選択がされていない状態とする
                if (SelectedRecord != null && Banks.Find(v => v.id == SelectedRecord.id) == null) SelectedRecord = null;

                RaisePropertyChanged(nameof(Banks));
            }
        }

        private m_banks _selectedRecord;
        public m_banks SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                if (_selectedRecord == value) return;
                _selectedRecord = value;
                RaisePropertyChanged(nameof(SelectedRecord));
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_2_11ViewModel()
        {
            // The service is created here and used only by the loading task.
            BankServices service = new BankServices();

            IsBusy = true;
            // Not awaited: the constructor returns at once, and Banks, Total and IsBusy are then
            // set from a pool thread.
            var task = Task.Run(async () =>
            {
                Banks = new List<m_banks>();
                // A failure in GetBanksAsync or in deserialisation leaves the empty list, and
                // the finally block still sets Total and clears IsBusy. A non-200 status leaves
                // the empty list too.
                try
                {
                    // Called with the argument 0 as given; the response body is read only when the
                    // status code is 200.
                    var result = await service.GetBanksAsync(0);
                    if (result.StatusCode == 200)
                        Banks = JsonConvert.DeserializeObject<List<m_banks>>(result.ResponseBody);
                }
                catch
                {
                    Banks = new List<m_banks>();
                }
                finally
                {
                    Total = Banks.Count.ToString();
                    IsBusy = false;
                }
            });
        }
    }
}

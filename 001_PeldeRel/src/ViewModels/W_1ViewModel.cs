/*
 * Holds a drive path, a folder name and a list of drive folder names for binding, raising a change
 * notification whenever a property receives a different value. Both constructors capture the
 * dispatcher of the constructing thread before calling Initialize.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using NLog;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System.Windows.Threading;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;

using PeldeRel.Models;
using PeldeRel.Infrastructures;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    class W_1ViewModel : ViewModelBase
    {
        private string _drivePath;
        private string _folderName;
        private List<string> _driveFolders;

        /// <summary>
        /// Asks NLog for a logger on every read instead of keeping one in a field.
        /// </summary>
        public Logger Logger { get { return NLog.LogManager.GetCurrentClassLogger(); } }


        public W_1ViewModel()
        {
            // Stores the dispatcher of whichever thread runs the constructor, not necessarily the
            // UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            Initialize();
        }

        /// <summary>
        /// Both parameters are stored in the FolderName and DriveFolders properties.
        /// </summary>
        public W_1ViewModel(String folderName, List<string> driveFolders)
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // Goes through the setters, so notifications fire for non-null arguments before
            // Initialize runs.
            FolderName = folderName;
            DriveFolders = driveFolders;

            Initialize();
        }

        public async void InitializeAsync()
        {

        }


        public string DrivePath
        {
            get { return _drivePath; }
            set
            {
                // String comparison is by value, so assigning an equal string raises nothing.
                if (_drivePath != value)
                {
                    _drivePath = value;
                    RaisePropertyChanged("DrivePath");
                }
            }
        }

        public string FolderName
        {
            get { return _folderName; }
            set
            {
                if (_folderName != value)
                {
                    _folderName = value;
                    RaisePropertyChanged("FolderName");
                }
            }
        }

        public List<string> DriveFolders
        {
            get { return _driveFolders; }
            set
            {
                // Compares list references only: a new list with identical contents still
                // notifies, while adding to the current list notifies nothing.
                if (_driveFolders != value)
                {
                    _driveFolders = value;
                    RaisePropertyChanged("DriveFolders");
                }
            }
        }
    }
}

/*
 * Represents an attachment node that can form a tree: each node holds a parent link and a list of
 * child nodes, and GetBelongFiles walks that list to collect the leaf nodes beneath it. The flags
 * and keys here sit on top of the inherited fields, and every setter raises a change notification
 * only when the stored value actually differs.
 */
using System.Collections.Generic;

namespace PeldeRel.Models
{
    public class AttachmentFiles : t_attachment_files
    {
        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;
                _IsChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        private bool _IsVisible;

        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                if (_IsVisible == value)
                    return;
                _IsVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
        private string _gid;

        public string gid
        {
            get { return _gid; }
            set
            {
                if (value == _gid)
                    return;
                _gid = value;
                RaisePropertyChanged(nameof(gid));
            }
        }
        private AttachmentFiles _parent;
        public AttachmentFiles parent
        {
            get { return _parent; }
            set
            {
                if (value == _parent)
                    return;
                _parent = value;
                RaisePropertyChanged(nameof(parent));
            }
        }

        private string _sort;
        public string sort
        {
            get { return _sort; }
            set
            {
                if (_sort == value)
                    return;
                _sort = value;
                RaisePropertyChanged(nameof(sort));
            }
        }

        /// <summary>
        /// Starts as an empty list, so a new node counts as a leaf. Adding or removing items in
        /// place raises no notification; only assigning a different list instance does.
        /// </summary>
        private List<AttachmentFiles> _subAttachmentFiles = new List<AttachmentFiles>();
        public List<AttachmentFiles> SubAttachmentFiles
        {
            get { return _subAttachmentFiles; }
            set
            {
                if (value == _subAttachmentFiles)
                    return;
                _subAttachmentFiles = value;
                RaisePropertyChanged(nameof(SubAttachmentFiles));
            }
        }

        /// <summary>
        /// Collects leaves depth-first in list order: a childless node returns itself, otherwise
        /// each child's result is appended in turn. Example: A with children B (no children) and C
        /// (children D, E) yields [B, D, E].
        /// </summary>
        public List<AttachmentFiles> GetBelongFiles()
        {
            List<AttachmentFiles> files = new List<AttachmentFiles>();
            if (SubAttachmentFiles.Count == 0)
            {
                files.Add(this);
            }
            else
            {
                foreach (AttachmentFiles af in SubAttachmentFiles)
                {
                    files.AddRange(af.GetBelongFiles());
                }
            }
            return files;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BurnMedia.Model;

namespace BurnMedia
{
    /// <summary>
    /// 控制下载顺序
    /// </summary>
    public class DownloadManager
    {
        /// <summary>
        /// 这里是先进先出的顺序
        /// </summary>
        List<Study> lstRequests;
        /// <summary>
        /// At most two downloads run at once: one queue-driven thread and one priority thread.
        /// </summary>
        Thread curRunningThread;
        Study curRunningStudy;

        Thread curPriorityThread;
        Study curPriorityStudy;

        public DownloadManager()
        {
            lstRequests = new List<Study>();
        }

        /// <summary>
        /// 加入需要下载的请求
        /// </summary>
        /// <param name="study"></param>
        public void AddRequest(Study study, bool highestPriority = false)
        {
            // Duplicates are checked only against the two active studies. A study already waiting
            // in lstRequests can be queued again.
            if ((curRunningStudy!=null && study.Id==curRunningStudy.Id) ||
                (curPriorityStudy!=null && study.Id==curPriorityStudy.Id))
            {
                return;
            }

            if (highestPriority)
            {
                if(curPriorityStudy==null)
                {
                    curPriorityStudy = study;

                    DownloadWork work = new DownloadWork();
                    work.StudyId = curPriorityStudy.Id;
                    ThreadStart tf = new ThreadStart(work.DoWork);
                    this.curPriorityThread = new Thread(tf);
                    curPriorityThread.Start();
                }
                else
                {
                    // When the priority slot is busy, the study goes to the front of the queue,
                    // and Update starts it next.
                    lstRequests.Insert(0, study);
                }
                
            }
            else
            {
                lstRequests.Add(study);
            }
        }

        /// <summary>
        /// cancel a download
        /// </summary>
        /// <param name="study"></param>
        public void CancelRequest(Study study)
        {
            // Only queued entries are removed. A thread already downloading the study keeps
            // running.
            var item = this.lstRequests.Find(i => i.Id == study.Id);
            if (item != null)
            {
                this.lstRequests.Remove(item);
            }
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        public void Update()
        {
            // Update is meant to be polled. Each call frees a finished priority slot and starts
            // the next queued study.
            if (curPriorityThread!=null && !curPriorityThread.IsAlive)
            {
                this.curPriorityThread = null;
                this.curPriorityStudy = null;
            }

            if (curRunningThread!=null && curRunningThread.IsAlive)
            {
                return;
            }
            // The running study stays in lstRequests until its thread ends. It counts as
            // downloaded only when DoWork left its file: a download that the server refused
            // leaves none.
            if (curRunningStudy!=null)
            {
                curRunningStudy.IsDownloaded = File.Exists(SessionManager.GetInstance().CacheDicomPath + "\\" + curRunningStudy.Id + ".zip");
                lstRequests.Remove(curRunningStudy);
                
            }
            if (lstRequests.Count==0)
            {
                return;
            }
            curRunningStudy = lstRequests[0];

            DownloadWork work = new DownloadWork();
            work.StudyId = curRunningStudy.Id;
            ThreadStart ts = new ThreadStart(work.DoWork);
            this.curRunningThread = new Thread(ts);
            curRunningThread.Start();
        }
    }

    public class DownloadWork
    {
        public int StudyId { get; set; }
        public void DoWork()
        {
            Console.WriteLine("Static thread procedure.");
            string url = SessionManager.GetInstance().Domain + "/WS/GetCompressFiles.ashx?studyId=" + StudyId;
            url += "&userId=" + SessionManager.GetInstance().UserId + "&token=" + SessionManager.GetInstance().Token;

            // For example, study 42 is saved as CacheDicomPath\42.zip.
            string saveFile = SessionManager.GetInstance().CacheDicomPath + "\\" + StudyId + ".zip";

            // Cutting the URL at "&token=" keeps the token out of the log.
            MainForm.log.Debug("Downloading File " + url.Substring(0, url.LastIndexOf("&token=")) + " to " + saveFile);
            // A WebException without an answer from the server (the network failed) is retried
            // after a pause, with no limit. An error answer from the server (a missing study, an
            // expired token) ends the download, since asking again gets the same answer. Each
            // attempt writes the same file, and a failed one leaves none.
            while(true)
            {
                try
                {
                    WebClient wc = new WebClient();
                    wc.DownloadFile(url, saveFile);
                    MainForm.log.Debug("Successfully downloaded!");
                }
                catch(WebException ex)
                {
                    MainForm.log.Debug("WebException when downloading: " + ex.Message);
                    MainForm.log.Debug(ex.StackTrace);
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                        return;
                    Thread.Sleep(5000);
                    continue;
                }
                break;
            }
        }
    }
}

// Stand-ins for Microsoft.WindowsMobile.Forms, the phone's contact picker and camera (host
// services these machines don't have). ChooseContactDialog lists the contacts of the text file
// named by the PHONE_CONTACTS environment variable, a "Name,email" line each, to pick one or
// Cancel. CameraCaptureDialog takes no picture: it writes a blank JPEG placeholder at
// InitialDirectory + DefaultFileName, which FileName then gives, and returns OK.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Forms
{
  public class Contact
  {
    public string FileAs { get; internal set; }
    public string Email1Address { get; internal set; }
  }

  public class ChooseContactDialog : IDisposable
  {
    public Contact SelectedContact { get; private set; }

    public DialogResult ShowDialog()
    {
      List<Contact> contacts = new List<Contact>();
      string file = Environment.GetEnvironmentVariable("PHONE_CONTACTS");
      if (!string.IsNullOrEmpty(file) && File.Exists(file))
        foreach (string line in File.ReadAllLines(file))
        {
          string[] f = line.Split(',');
          if (f.Length == 2)
            contacts.Add(new Contact { FileAs = f[0].Trim(), Email1Address = f[1].Trim() });
        }
      using (Form form = new Form())
      {
        ListBox list = new ListBox();
        list.Dock = DockStyle.Fill;
        foreach (Contact c in contacts)
          list.Items.Add(c.FileAs + " <" + c.Email1Address + ">");
        if (contacts.Count > 0)
          list.SelectedIndex = 0;
        MainMenu menu = new MainMenu();
        menu.MenuItems.Add(new MenuItem("Select", delegate
        {
          if (list.SelectedIndex >= 0)
            form.DialogResult = DialogResult.OK;
        }));
        menu.MenuItems.Add(new MenuItem("Cancel", delegate { form.DialogResult = DialogResult.Cancel; }));
        form.Text = "Contacts";
        form.ClientSize = new Size(176, 180);
        form.Menu = menu;
        form.Controls.Add(list);
        DialogResult result = form.ShowDialog();
        if (result == DialogResult.OK)
          SelectedContact = contacts[list.SelectedIndex];
        return result;
      }
    }

    public void Dispose() { }
  }

  public enum CameraCaptureMode { Still }

  public enum CameraCaptureStillQuality { Low }

  public class CameraCaptureDialog : IDisposable
  {
    public CameraCaptureMode Mode { get; set; }
    public CameraCaptureStillQuality StillQuality { get; set; }
    public Size Resolution { get; set; }
    public string Title { get; set; }
    public string DefaultFileName { get; set; }
    public string InitialDirectory { get; set; }
    public string FileName { get; private set; }

    public DialogResult ShowDialog()
    {
      using (Bitmap picture = new Bitmap(Resolution.Width, Resolution.Height))
      {
        using (Graphics g = Graphics.FromImage(picture))
          g.Clear(Color.White);
        FileName = InitialDirectory + DefaultFileName;
        picture.Save(FileName, ImageFormat.Jpeg);
      }
      return DialogResult.OK;
    }

    public void Dispose() { }
  }
}

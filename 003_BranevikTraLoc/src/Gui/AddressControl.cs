/*
 * Shows one list row per address read from the report's TRI file and keeps row i in step with
 * Addresses[i], so every handler maps a row straight to its address. Geocode sends all eligible
 * addresses to the location service in one background request and stores each reply on its
 * address. The user then picks a candidate or types coordinates, and ShowLine and ShowSelected
 * redraw the row and the edit area from the stored data. Next gathers the subject and the checked
 * comparables, refuses while any of them lacks settled coordinates, and builds the map page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Branevik.Lib.Gui;
using Branevik.Lib.Util;
using Branevik.LocationProxyClient;
using Branevik.LocationProxyClient.LocationService;
using Branevik.TraLoc.Data;
using Branevik.TraLoc.Settings;
using Branevik.TraOleNet;

namespace Branevik.TraLoc.Gui
{
	/// <summary>
	/// The Address page: lists the report's addresses, geocodes them through the location service,
	/// lets the user settle each one's coordinates and choose the comparables to map.
	/// </summary>
	public class AddressControl : AbstractWizardElement
	{
		private ListView addressList;
		private ComboBox candidateBox;
		private TextBox longitudeTextBox;
		private TextBox latitudeTextBox;
		private Button setCoordsButton;
		private Button geocodeButton;
		/// <summary>
		/// True while ShowSelected refills the candidate box, so the SelectedIndexChanged that this
		/// raises is not taken as the user's choice.
		/// </summary>
		private bool showing;

		/// <summary>The report's addresses, in the order of its TRI file.</summary>
		public readonly AddressData[] Addresses;

		/// <summary>The report's subject (its first TYPE_HOME address), or null.</summary>
		public AddressData Subject
		{
			// Array.Find returns the first match or null, so with two TYPE_HOME addresses only the
			// earlier one counts as the subject.
			get { return Array.Find(Addresses, a => a.TraAddrType == TraAddressType.TYPE_HOME); }
		}

		public AddressControl(AbstractWizardElement previous, ParentWizardForm owner) : base(previous, owner)
		{
			InitializeComponent();
			this.Title = "Addresses";
			this.Description = "Click Geocode to locate the report's addresses, pick a candidate where there are " +
				"several or type the coordinates, check the comparables to map and then click Next.";
			this.Addresses = TriFileReader.ReadAddresses(owner.ReportFile);
			foreach (AddressData a in this.Addresses)
			{
				// Addresses read with coordinates already get geocode data from those coordinates,
				// with no call to the service.
				if (a.HasCoordinates)
				{
					a.GeocodeData.SetGeocodedAddressData(a.Street, a.City, a.State, a.Zip, a.Plus4, a.Longitude, a.Latitude);
				}
				// The eight cells match the eight columns; status, longitude, latitude and message
				// start empty and are filled by ShowLine.
				ListViewItem item = new ListViewItem(new string[] { LineName(a), a.Label, a.Street,
					AddressUtility.FormatAddressLine2(a.City, a.State, a.Zip, a.Plus4), "", "", "", "" });
				item.Checked = true;
				this.addressList.Items.Add(item);
			}
			// Runs after every item exists, because ShowLine reaches each row by its position in
			// Items.
			for (int i = 0; i < this.Addresses.Length; i++)
			{
				ShowLine(i);
			}
		}

		private static string LineName(AddressData a)
		{
			return a.TraAddrType == TraAddressType.TYPE_HOME ? "Subject" : "Comparable " + a.CompIndex;
		}

		/// <summary>The chosen candidate's coordinates, or null.</summary>
		private static LatLong Coords(GeocodeDataCollection g)
		{
			// A selection outside 0 to CandidateCount-1, such as -1 for none, gives null instead
			// of indexing Geocodes.
			return g.SelectedIndex >= 0 && g.SelectedIndex < g.CandidateCount ? g.Geocodes[g.SelectedIndex].Coords : null;
		}

		private void ShowLine(int i)
		{
			AddressData a = this.Addresses[i];
			GeocodeDataCollection g = a.GeocodeData;
			ListViewItem item = this.addressList.Items[i];
			LatLong c = Coords(g);
			// A stored geocode error comes first. Otherwise the address's own error shows only
			// when the address is neither geocoded nor valid, and the text is empty in every other
			// case.
			string error = g.ErrorMessage ?? (g.IsGeocoded || a.HasValidAddress ? "" : a.GetAddressError());
			item.SubItems[4].Text = g.StatusMessage;
			// Up to six decimals with trailing zeros dropped; for example 1.5 shows as 1.5 and
			// -71.0589 as -71.0589.
			item.SubItems[5].Text = c == null ? "" : c.Longitude.ToString("0.######");
			item.SubItems[6].Text = c == null ? "" : c.Latitude.ToString("0.######");
			// The message column holds one line, so line breaks in the error become spaces.
			item.SubItems[7].Text = error.Replace(Environment.NewLine, " ");
		}

		/// <summary>Shows the selected line's candidates and coordinates for editing.</summary>
		private void ShowSelected()
		{
			this.showing = true;
			this.candidateBox.Items.Clear();
			int i = SelectedLine;
			GeocodeDataCollection g = i < 0 ? null : this.Addresses[i].GeocodeData;
			// Only data marked IsOnlineGeocoded fills the candidate list; coordinates that were
			// typed leave it empty.
			if (g != null && g.IsOnlineGeocoded)
			{
				foreach (GeocodedAddressData d in g.Geocodes ?? new GeocodedAddressData[0])
				{
					// Precision is shown as a percentage; for example 0.85 shows as 85%.
					this.candidateBox.Items.Add(string.Format("{0} ({1:0%})", d.FormattedAddress, d.Precision));
				}
				this.candidateBox.SelectedIndex = g.SelectedIndex;
			}
			// Enabled only with two or more candidates, since a single candidate leaves nothing to
			// choose.
			this.candidateBox.Enabled = this.candidateBox.Items.Count > 1;
			LatLong c = g == null ? null : Coords(g);
			this.longitudeTextBox.Text = c == null ? "" : c.Longitude.ToString("0.######");
			this.latitudeTextBox.Text = c == null ? "" : c.Latitude.ToString("0.######");
			// The button needs a selected row, which setCoordsButton_Click reads without checking
			// again.
			this.setCoordsButton.Enabled = i >= 0;
			this.showing = false;
		}

		private int SelectedLine
		{
			get { return this.addressList.SelectedIndices.Count == 0 ? -1 : this.addressList.SelectedIndices[0]; }
		}

		/// <summary>Geocoded with a chosen candidate, so the address can go on a map.</summary>
		private static bool IsSettled(AddressData a)
		{
			return a.GeocodeData.IsGeocoded && Coords(a.GeocodeData) != null;
		}

		/// <summary>
		/// Sends every address with valid address information that the user has not located by hand
		/// in one request, and fills in each one's candidates or error.
		/// </summary>
		private void Geocode()
		{
			List<AddressData> sent = new List<AddressData>();
			List<string> lines = new List<string>();
			foreach (AddressData a in this.Addresses)
			{
				// Addresses located by hand are skipped, so a geocode pass never replaces
				// coordinates the user typed.
				if (a.HasSomeAddressInfo && a.HasValidAddress && !a.GeocodeData.IsUserGeocoded)
				{
					sent.Add(a);
					lines.Add(a.FormattedAddress);
				}
			}
			if (sent.Count == 0)
			{
				this.owner.StatusBarText = "No address can be geocoded.";
				return;
			}
			this.owner.StatusBarText = "Geocoding.  Please wait.";
			TraStreetConfig s = this.owner.TraStreetSettings;
			MassGeocoder geocoder = new MassGeocoder(
				new LocationProxyClientConfig(s.UserId, s.Password, s.ServiceUrl, s.Proxy), lines.ToArray());
			using (BusyControl busyIndicator = new BusyControl(this.owner.ProgressControl, this.owner.ProgressDescriptionControl))
			{
				BusyControlThreadedRetriever<MassGeocodeSingleResult[]> worker = new BusyControlThreadedRetriever<MassGeocodeSingleResult[]>(
					this.owner, busyIndicator, new ArglessGenericMethod<MassGeocodeSingleResult[]>(geocoder.MassGeocode));
				worker.Exec();
				// Stops here and stores nothing when the helper reports cancellation or an error.
				if (!CheckThreadedRetrieverHelper(worker, "Geocoding cancelled.", "Error geocoding."))
				{
					return;
				}
				for (int i = 0; i < sent.Count; i++)
				{
					// Results are matched to addresses by position, so result i belongs to
					// sent[i]; sent and lines must be built in step.
					MassGeocodeSingleResult r = worker.Result[i];
					sent[i].GeocodeData.SetGeocodedAddressData(r, this.owner.AppSettings);
					// Each valid login overwrites the remaining-maps count and expiry, so the
					// values from the last valid reply are kept.
					if (r.Result != null && r.Result.Login.LoginIsValid)
					{
						this.owner.MapsRemainingCount = r.Result.Login.MapsRemainingAfterOp;
						this.owner.ExpirationDate = r.Result.Login.ExpireDate;
					}
				}
			}
			this.owner.StatusBarText = "Geocoding done.  Ready.";
			for (int i = 0; i < this.Addresses.Length; i++)
			{
				ShowLine(i);
			}
			ShowSelected();
		}

		/// <summary>
		/// Goes on to the map page with the subject and the checked comparables once all of them are
		/// geocoded; otherwise names those that are not and stays.
		/// </summary>
		public override AbstractWizardElement GetNext()
		{
			// Cleared first so that a refusal or a failed map leaves no stale next page.
			NextControl = null;
			AddressData subject = this.Subject;
			if (subject == null)
			{
				IOUtility.ShowErrorDialog(this.owner, "The report has no subject address to map.");
				return null;
			}
			List<AddressData> selected = new List<AddressData>();
			selected.Add(subject);
			for (int i = 0; i < this.Addresses.Length; i++)
			{
				// The subject is already first in the list and is skipped here, so it appears once
				// even though its row is always checked.
				if (this.addressList.Items[i].Checked && this.Addresses[i] != subject)
				{
					selected.Add(this.Addresses[i]);
				}
			}
			List<string> missing = new List<string>();
			foreach (AddressData a in selected)
			{
				if (!IsSettled(a))
				{
					missing.Add(LineName(a));
				}
			}
			if (missing.Count > 0)
			{
				IOUtility.ShowErrorDialog(this.owner, "Geocode these addresses or type their coordinates, or leave the " +
					"comparables unchecked, before going on:" + Environment.NewLine + string.Join(", ", missing.ToArray()));
				return null;
			}
			NextControl = CreateMapPage(selected.ToArray());
			return NextControl;
		}

		/// <summary>The map page for the selected addresses (the subject first), or null to stay.</summary>
		private AbstractWizardElement CreateMapPage(AddressData[] selected)
		{
			MapControl map = new MapControl(this, this.owner, selected);
			if (map.RetrieveMap())
			{
				return map;
			}
			// The page is disposed when its map can't be retrieved; returning null keeps the
			// wizard on this page.
			map.Dispose();
			return null;
		}

		public override void InitFocus()
		{
			this.owner.ActiveControl = this.addressList;
		}

		private void geocodeButton_Click(object sender, EventArgs e)
		{
			// Any error is caught and shown, and the status bar says geocoding failed, so the page
			// stays usable.
			try
			{
				Geocode();
			}
			catch (Exception ex)
			{
				this.owner.StatusBarText = "Error geocoding.";
				Helper.HandleException(this.owner, ex);
			}
		}

		private void setCoordsButton_Click(object sender, EventArgs e)
		{
			int i = SelectedLine;
			AddressData a = this.Addresses[i];
			string longitude = this.longitudeTextBox.Text.Trim();
			string latitude = this.latitudeTextBox.Text.Trim();
			// The typed text is passed as it stands; SetGeocodedAddressData decides whether it is
			// valid and records any error.
			a.GeocodeData.SetGeocodedAddressData(a.Street, a.City, a.State, a.Zip, a.Plus4, longitude, latitude);
			ShowLine(i);
			// ShowSelected rewrites both boxes from the stored data, which would otherwise wipe
			// the rejected input.
			ShowSelected();
			if (a.GeocodeData.HasError)
			{
				// Keeps what was typed, so it can be corrected.
				this.longitudeTextBox.Text = longitude;
				this.latitudeTextBox.Text = latitude;
			}
		}

		private void candidateBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			int i = SelectedLine;
			// Skips the changes ShowSelected makes itself and any change while no row is selected.
			if (!this.showing && i >= 0)
			{
				this.Addresses[i].GeocodeData.SelectedIndex = this.candidateBox.SelectedIndex;
				ShowLine(i);
				ShowSelected();
			}
		}

		/// <summary>The subject is always mapped.</summary>
		private void addressList_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Addresses is null until the constructor has read the file, so check events raised
			// before then are left alone.
			if (this.Addresses != null && this.Addresses[e.Index].TraAddrType == TraAddressType.TYPE_HOME)
			{
				e.NewValue = CheckState.Checked;
			}
		}

		private void InitializeComponent()
		{
			this.addressList = new ListView();
			this.candidateBox = new ComboBox();
			this.longitudeTextBox = new TextBox();
			this.latitudeTextBox = new TextBox();
			this.setCoordsButton = new Button();
			this.geocodeButton = new Button();
			Label candidateLabel = new Label();
			Label longitudeLabel = new Label();
			Label latitudeLabel = new Label();
			((System.ComponentModel.ISupportInitialize)(this.errorShower)).BeginInit();
			this.SuspendLayout();
			// 
			// addressList
			// 
			this.addressList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.addressList.CheckBoxes = true;
			foreach (string column in new string[] { "Address", "Label", "Street", "City, State, ZIP", "Status", "Longitude", "Latitude", "Message" })
			{
				this.addressList.Columns.Add(column, 90);
			}
			this.addressList.FullRowSelect = true;
			this.addressList.HideSelection = false;
			this.addressList.Location = new System.Drawing.Point(0, 0);
			this.addressList.MultiSelect = false;
			this.addressList.Name = "addressList";
			this.addressList.Size = new System.Drawing.Size(480, 150);
			this.addressList.TabIndex = 0;
			this.addressList.View = View.Details;
			this.addressList.ItemCheck += new ItemCheckEventHandler(this.addressList_ItemCheck);
			this.addressList.SelectedIndexChanged += delegate { ShowSelected(); };
			// 
			// candidateLabel, candidateBox
			// 
			candidateLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			candidateLabel.Location = new System.Drawing.Point(0, 160);
			candidateLabel.Size = new System.Drawing.Size(66, 20);
			candidateLabel.Text = "Candidates";
			this.candidateBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.candidateBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.candidateBox.Enabled = false;
			this.candidateBox.Location = new System.Drawing.Point(70, 157);
			this.candidateBox.Name = "candidateBox";
			this.candidateBox.Size = new System.Drawing.Size(410, 21);
			this.candidateBox.TabIndex = 1;
			this.candidateBox.SelectedIndexChanged += new EventHandler(this.candidateBox_SelectedIndexChanged);
			// 
			// longitude, latitude, setCoordsButton, geocodeButton
			// 
			longitudeLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			longitudeLabel.Location = new System.Drawing.Point(0, 189);
			longitudeLabel.Size = new System.Drawing.Size(66, 20);
			longitudeLabel.Text = "Longitude";
			this.longitudeTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.longitudeTextBox.Location = new System.Drawing.Point(70, 186);
			this.longitudeTextBox.Name = "longitudeTextBox";
			this.longitudeTextBox.Size = new System.Drawing.Size(80, 20);
			this.longitudeTextBox.TabIndex = 2;
			latitudeLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			latitudeLabel.Location = new System.Drawing.Point(158, 189);
			latitudeLabel.Size = new System.Drawing.Size(52, 20);
			latitudeLabel.Text = "Latitude";
			this.latitudeTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.latitudeTextBox.Location = new System.Drawing.Point(212, 186);
			this.latitudeTextBox.Name = "latitudeTextBox";
			this.latitudeTextBox.Size = new System.Drawing.Size(80, 20);
			this.latitudeTextBox.TabIndex = 3;
			this.setCoordsButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.setCoordsButton.Enabled = false;
			this.setCoordsButton.Location = new System.Drawing.Point(300, 184);
			this.setCoordsButton.Name = "setCoordsButton";
			this.setCoordsButton.Size = new System.Drawing.Size(100, 24);
			this.setCoordsButton.TabIndex = 4;
			this.setCoordsButton.Text = "&Use Coordinates";
			this.setCoordsButton.Click += new EventHandler(this.setCoordsButton_Click);
			this.geocodeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.geocodeButton.Location = new System.Drawing.Point(405, 184);
			this.geocodeButton.Name = "geocodeButton";
			this.geocodeButton.Size = new System.Drawing.Size(75, 24);
			this.geocodeButton.TabIndex = 5;
			this.geocodeButton.Text = "&Geocode";
			this.geocodeButton.Click += new EventHandler(this.geocodeButton_Click);
			// 
			// AddressControl
			// 
			this.Controls.AddRange(new Control[] { this.addressList, candidateLabel, this.candidateBox, longitudeLabel,
				this.longitudeTextBox, latitudeLabel, this.latitudeTextBox, this.setCoordsButton, this.geocodeButton });
			this.Name = "AddressControl";
			this.Size = new System.Drawing.Size(480, 210);
			((System.ComponentModel.ISupportInitialize)(this.errorShower)).EndInit();
			this.ResumeLayout(false);
		}
	}
}

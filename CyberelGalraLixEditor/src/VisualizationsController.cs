/*
 * Connects a VisualizationsControl to EditorManagement for one device model: InitData builds a
 * VisualizationsTree from the model's visualization list and hands it to the control, and Clear
 * drops it. Adding and deleting work only on application-type visualizations and update both
 * EditorManagement and the tree's Applications branch. The syncMode flag decides whether a change
 * touches only the current device or is repeated for every device from GetDevices. InitData must
 * run first, since both edit methods return early while the tree is null.
 */
using GarriVel.GalraLix.Editor.Properties;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GarriVel.GalraLix.Editor
{
	public class VisualizationsController
	{
		private readonly VisualizationsControl control;
		/// <summary>
		/// Null until InitData runs and again after Clear.
		/// </summary>
		private VisualizationsTree branches;
		private readonly EditorManagement editorManagement;
		private bool syncMode;

		/// <summary>
		/// Initializes a new instance of the VisualizationsController class
		/// </summary>
		public VisualizationsController(VisualizationsControl control, EditorManagement editorManager)
		{
			this.control = control;
			editorManagement = editorManager;
		}

		public void Clear()
		{
			branches = null;
			control.InitData(null, null);
		}

		public void InitData(string model)
		{
			Visualizations newVisualizations = editorManagement.GetVisualizationsListCopy(model);
			branches = new VisualizationsTree(newVisualizations);
			control.InitData(branches, newVisualizations);
			// Selects the first item of branch 0, which holds the default and visible user
			// visualizations.
			control.SelectVisualization(0, 0);
		}

		#region Public Functions

		public void AddVisualization(string model)
		{
			if (branches == null)
			{
				return;
			}

			bool added = false;
			// Loops until an entry is added, the dialog is dismissed, or the user answers anything
			// but Retry to the "already exists" question. Retry leaves added false, so it reopens
			// the dialog rather than ending the loop.
			while (!added)
			{
				ApplicationTreeNode selectedNode = getApplicationData();
				if (selectedNode == null)
				{
					return;
				}

				// In single-device mode the given model and the current device ID are used; false
				// means nothing was added.
				if (!syncMode)
				{
					if (!addApplicationSelectedToDevice(selectedNode, model, editorManagement.CurrentDeviceID))
					{
						string question = string.Format(Resources.ApplicationExistQuestion, selectedNode.Name);
						added = MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), question, MsgBoxIcon.Exclamation, MsgBoxButtons.RetryCancel) != MsgBoxResult.Retry;
					}
					else
					{
						added = true;
					}
				}
				else // Add to all devices
				{
					bool subAdded = false;
					// Each device gets its own attempt with its own model and ID, and the |= keeps
					// going after a failure, so the question is asked only if no device took the
					// entry. With two devices where one already has the name, subAdded ends true
					// and no prompt appears.
					editorManagement.GetDevices().ToList().ForEach(delegate (Device device)
					{
						subAdded |= addApplicationSelectedToDevice(selectedNode, device.Model, device.DeviceID);
					});

					if (!subAdded)
					{
						string question = string.Format(Resources.ApplicationExistQuestion, selectedNode.Name);
						added = MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), question, MsgBoxIcon.Exclamation, MsgBoxButtons.RetryCancel) != MsgBoxResult.Retry;
					}
					else
					{
						added = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns false without changes when the node is null, the model already has an entry of
		/// that name, or no default zones come back; otherwise registers the new application with
		/// the default zones copied in.
		/// </summary>
		private bool addApplicationSelectedToDevice(ApplicationTreeNode node, string model, int deviceID)
		{
			Visualization newApplication = createApplication(node, model, deviceID);
			if (newApplication == null)
			{
				return false;
			}

			Visualizations visualizations = editorManagement.GetVisualizationsListCopy(model);
			if (visualizations[model, newApplication.Name] != null)
			{
				return false;
			}

			// Get and add default zones
			Zones newApplicationZone = editorManagement.GetDefaultZones(model);
			if (newApplicationZone == null)
			{
				return false;
			}
			newApplicationZone.ToList().ForEach(newApplication.Zones.Add);

			// Add application to collection
			editorManagement.AddVisualization(newApplication);

			// Only the device being edited is shown in the tree, so other devices get the entry in
			// EditorManagement alone.
			if (editorManagement.CurrentDeviceID == deviceID)
			{
				editorManagement.SetCurrentVisualization(newApplication);
				int branch = (int)BranchType.Applications;
				branches.Branches[branch].Visualizations.Add(newApplication);
				// The new entry was appended, so the last index selects it in the control.
				int idx = branches.Branches[branch].Visualizations.Count - 1;
				control.SelectVisualization(branch, idx);
			}
			return true;
		}

		private ApplicationTreeNode getApplicationData()
		{
			ApplicationsWindows dialog = new ApplicationsWindows();
			bool? ret = dialog.ShowDialog();

			// The ?? binds before ?:, so a null or false dialog result yields null; only true
			// returns the dialog's selection.
			return ret ?? false ? dialog.ApplicationSelected : null;
		}

		private Visualization createApplication(ApplicationTreeNode node, string model, int deviceID)
		{
			return node == null ? null : new Visualization(editorManagement.GetNextVisualizationID(), node.Name, VisualizationType.Application, node.FullPath, deviceID, model);
		}

		/// <summary>
		/// This function delete the visualization selected.
		/// </summary>
		public void DeleteVisualization()
		{
			if (branches == null)
			{
				return;
			}

			Visualization selectedItem = editorManagement.CurrentVisualization;
			if (selectedItem == null || selectedItem.Type != VisualizationType.Application)
			{
				return;
			}

			string question = string.Format(syncMode ? Resources.RemoveItemQuestionWithSync : Resources.RemoveItemQuestion, selectedItem.Name);
			// The dialog returns early on every answer except Retry, so removal goes ahead only
			// when Retry is the answer.
			if (MsgBox.Show(ApplicationSettings.ProductName.ToUpper(), question, MsgBoxIcon.Exclamation, MsgBoxButtons.RetryCancel) != MsgBoxResult.Retry)
			{
				return;
			}

			if (!syncMode)
			{
				// Deleting the Application branch
				branches.Branches[(int)BranchType.Applications].Visualizations.Remove(selectedItem);
				editorManagement.RemoveVisualization(selectedItem);
				return;
			}

			// In sync mode removal goes by model and name on each device, since each device holds
			// its own entry with that name.
			editorManagement.GetDevices()
				.ToList()
				.ForEach(device => removeApplicationFromDevice(device.Model, selectedItem, device.DeviceID));
		}

		private void removeApplicationFromDevice(string model, Visualization item, int deviceID)
		{
			if (editorManagement.CurrentDeviceID == deviceID)
			{
				// Deleting the Application branch
				branches.Branches[(int)BranchType.Applications].Visualizations.Remove(item);
			}

			editorManagement.RemoveVisualization(model, item.Name);
		}

		public void SetSyncMode(bool sync)
		{
			syncMode = sync;
		}

		public void SelectDefaultVisualization()
		{
			control.SelectDefaultVisualization();
		}

		public void SetWorkingMode(WorkingMode mode)
		{
			control.SetWorkingMode(mode);
		}

		#endregion Public Functions
	}
}

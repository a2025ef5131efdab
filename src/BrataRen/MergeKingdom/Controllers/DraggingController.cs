/*
 * Turns press and release input into either dragging an entity or panning the camera. On
 * LeftMouseDown it raycasts for an entity on the configured layers, in priority order. Each
 * Execute then does one of two things. If an entity was picked, it moves that entity under the
 * finger and tells the registered handlers once that the drag started. If no entity was picked, it
 * pans the camera by the finger's world-space movement. On LeftMouseUp each handler receives
 * OnDragEnd with the dragged entity, and the drag state resets. Initialize must run before input
 * arrives, because it loads layerPriority and binds both actions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using Entitas;

using BrataRen.Framework.Math;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Input;
using BrataRen.MergeKingdom.Components;
using BrataRen.MergeKingdom.Data;

using IDragHandler = BrataRen.Framework.Services.Input.IDragHandler;

namespace BrataRen.MergeKingdom.Controllers
{
	public class DraggingController : IActionReceiver, IInitializeSystem, IExecuteSystem
	{
		/// <summary>
		/// Layer names from game_config. Earlier names win when hits on several layers overlap.
		/// </summary>
		private string[] layerPriority;
		private InputProvider input;

		private Entity draggingEntity;
		private DataProvider dataProvider;
		
		private List<IDragHandler> dragHandlers;
		
		private CameraController cameraController;
		private GridController gridController;
	
		public DraggingController(GridController gridController, CameraController cameraController)
		{
			this.gridController = gridController;
			this.cameraController = cameraController;
			this.dragHandlers = new List<IDragHandler>();
		}

		public void Initialize()
		{
			input = ServiceLocator.Instance.GetService<InputProvider>();
			dataProvider = ServiceLocator.Instance.GetService<DataProvider>();

			layerPriority = dataProvider.GetData<GameConfig>("game_config").layerPriority;

			input.BindReceiver("LeftMouseDown", this);
			input.BindReceiver("LeftMouseUp", this);
		}

		public bool OnActionEnd(string actionID, EventSystem current)
		{
			return true;
		}

		public void AddDragHandler(IDragHandler handler)
		{
			// Adding a handler twice is ignored, so each handler gets one callback per drag event.
			if(!dragHandlers.Contains(handler))
			{
				dragHandlers.Add(handler);
			}
		}

		public void Execute()
		{
			if(draggingEntity != null)
			{
				// isDraggingEntity makes OnDragStart fire on the first Execute after a press, and
				// only once per press.
				if(!isDraggingEntity)
				{
					isDraggingEntity = true;
					InformStartDrag(draggingEntity);
				}

				PositionOnGrid(draggingEntity);
			}
			else if(IsDraggingCamera())
			{
				DragCamera();
			}

			// Stored every frame, so DragCamera measures only the movement since the previous
			// frame.
			previousTouchPos = Utils.GetFingerTouch();
		}

		public bool IsDraggingCamera()
		{
			// Panning needs the left action held and a first touch in the Moved phase. It
			// therefore depends on Unity's touch input rather than mouse movement.
			return isLeftMouseDown && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved;
		}

		private void InformStartDrag(Entity draggingEntity)
		{
			foreach(var handler in dragHandlers)
			{
				handler.OnDragStart(draggingEntity);
			}
		}

		private void DragCamera()
		{
			var worldPos = Camera.main.ScreenToWorldPoint(Utils.GetFingerTouch());
			var prevWorldPos = Camera.main.ScreenToWorldPoint(previousTouchPos);
			
			// Subtracting the current point from the previous one moves the camera opposite to the
			// finger. For example, a finger moving 2 world units right shifts the look-at point 2
			// units left.
			Vector3 translation = prevWorldPos - worldPos;
			dragDistance += translation.magnitude;
			
			cameraController.LookAtPosition += translation;
		}

		public bool OnActionTrigger(string actionID, EventSystem current)
		{
			switch (actionID)
			{
				case "LeftMouseDown":
					return HandleLeftMouseDown(current);
				case "LeftMouseUp":
					return HandleLeftMouseUp(current);
				default:
					return false;
			}
		}

		public void PositionOnGrid(Entity entity)
		{
			if(entity.hasView)
			{
				Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(Utils.GetFingerTouch());
				// The z is set one unit past the camera's z, whatever depth ScreenToWorldPoint
				// produced.
				touchWorldPosition.z = Camera.main.transform.position.z + 1;
				
				entity.view.view.transform.position = touchWorldPosition;
			}
		}

		public bool HandleLeftMouseDown(EventSystem current)
		{
			dragDistance = 0;
			
			isLeftMouseDown = true;
			// This can be null. Execute then treats the gesture as a camera pan.
			draggingEntity = GetInputTarget();
			
			previousTouchPos = Utils.GetFingerTouch();
			
			// Clears any pending look-at target, so an earlier pan stops easing and a new pan
			// starts from the current camera position.
			cameraController.Stop();
			
			return true;
		}

		private bool HandleLeftMouseUp(EventSystem current)
		{
			isLeftMouseDown = false;
			
			// Handlers are called even when nothing was dragged, with a null entity, so each
			// handler has to accept null.
			InformEndDrag(draggingEntity);
			
			draggingEntity = null;
			isDraggingEntity = false;

			return true;
		}

		private void InformEndDrag(Entity draggingEntity)
		{
			foreach(var handler in dragHandlers)
			{
				handler.OnDragEnd(draggingEntity);
			}
		}

		private Entity GetInputTarget()
		{
			// Bit masks built from layer indices. Combined, they limit RaycastAll to these two
			// layers.
			var mapLayer = 1 << LayerMask.NameToLayer("MapObject");
			var dragLayer = 1 << LayerMask.NameToLayer("DragLayer");

			var ray = Camera.main.ScreenPointToRay(Utils.GetFingerTouch());
			var hits = Physics.RaycastAll(ray, Mathf.Infinity, dragLayer | mapLayer);

			// The first priority layer with any hit decides the result, regardless of hit
			// distance. Within that layer, the first hit in the returned array is used.
			foreach(var layerName in layerPriority)
			{
				for(int i = 0; i < hits.Length; ++i)
				{
					var hit = hits[i];
					if(hit.transform.gameObject.layer == LayerMask.NameToLayer(layerName))
					{
						var result = GetEntityWithView(hit.transform.gameObject);
						// An entity standing on a dead cell is returned as null, so it cannot be
						// picked up. Entities without a Grid component are returned as found.
						return result != null && result.hasGrid && gridController.IsCellDead(result.grid.cell.row, result.grid.cell.column) 
									? null : result;
					}
				}
			}

			return null;
		}

		private Entity GetEntityWithView(GameObject view)
		{
			// Linear search over every View entity, comparing GameObject references.
			var entities = Pools.sharedInstance.game.GetGroup(GameMatcher.View).GetEntities();
			foreach(var entity in entities)
			{
				if(entity.view.view == view)
				{
					return entity;
				}
			}

			return null;
		}

		public bool IsDragging()
		{
			return draggingEntity != null;
		}

		private float dragDistance;
		private bool isDraggingEntity;
		private bool isLeftMouseDown;
		
		private Vector3 previousTouchPos;
	}
}

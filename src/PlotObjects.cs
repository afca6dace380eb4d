/*
 * Keeps chart drawing objects in a dictionary keyed by tag and paints them with GDI+. Callers make
 * lines, rectangles, text and markers through the Draw methods. In indicator mode these turn a
 * bars-ago offset into an absolute bar number; each then links the object to this store and files
 * it under its tag, replacing any earlier object with that tag. On each paint, Plot first runs
 * marker spacing when it is switched on and skips objects outside the painted bars. Every
 * remaining object then stores the pixel bounds and price range, makes its pens and brushes once,
 * and draws itself. Pixel X comes from the chart control's first painted bar and bar spacing, and
 * pixel Y from the price range handed to Plot.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// This is the internal storage for draw objects
	/// </summary>
	public class PlotObjects
	{
		/// <summary>
		/// Base class for all plot objects.
		/// </summary>
		public abstract class PlotObject
		{
			/// <summary>
			/// barIdx is read by X through FutureAdjustedBarNo: zero or above is the bar's number on
			/// the chart, below zero counts forward past CurrentBar.
			/// </summary>
			internal string				tag;
			internal int				barIdx;
			/// <summary>
			/// Price of the anchor point; shapes keep their second price in price2.
			/// </summary>
			internal double				price;

			internal Color				color;

			internal bool				backFromTheFuture;
			/// <summary>
			/// bounds, min and max are copied in by Plot before each draw and read by GetXPos and
			/// GetYPos, so X and Y only mean something after the first Plot.
			/// </summary>
			internal System.Drawing.Rectangle	bounds;
			internal double				min;
			internal double				max;
			internal	bool			created;
			/// <summary>
			/// Back reference to the owning store, set by every Draw method and by Add; chart
			/// positions, the fallback font and the current bar are all read through it, so an
			/// object must be added before it is plotted or measured.
			/// </summary>
			internal	PlotObjects		plotObjects;
			/// <summary>
			/// When set, a bar index of 0 stands for the source's last bar, both in
			/// FutureAdjustedBarNo and in AdjustMarkers.
			/// </summary>
			internal	bool			fitToChart = false;
			internal	bool			isNew = true;



			/// <summary>
			/// Creates new plot object
			/// </summary>
			/// <param name="tag">tag for object</param>
			internal PlotObject(string tag, int startBars, double startY, Color color)
			{
				// Stores the anchor as given: the Draw methods have already turned bars-ago into a
				// bar number where needed, and pens and brushes are made later in Create.
				this.tag = tag;
				this.price = startY;
				this.barIdx = startBars;
				this.color = color;
			}

			/// <summary>
			/// Only widens the range passed in, so the caller seeds min and max before looping over
			/// objects.
			/// </summary>
			public virtual void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
			{
				if (price > max)
					max = price;
				if (price < min)
					min = price;
			}

			/// <summary>
			/// Create runs on every call until the override sets created, so each object makes its
			/// pens and brushes once.
			/// </summary>
			internal void DoCreate()
			{
				if(!created)
					Create();

			}

			/// <summary>
			/// Bounds, min and max must be stored before DoCreate and DoPlot, because X, Y and
			/// every shape's points are computed from them while drawing.
			/// </summary>
			internal void Plot(Graphics graphics, System.Drawing.Rectangle bounds, double min, double max)
			{
				this.bounds = bounds;
				this.min = min;
				this.max = max;
				DoCreate();
				DoPlot(graphics);
			}

			/// <summary>
			/// Dot and Square make their pen and brush in their constructors and keep this empty
			/// version, so created stays false for them and this is called again on every plot.
			/// </summary>
			internal virtual void Create() {}

			/// <summary>
			/// This method is overridden by every type of draw object
			/// </summary>
			/// <param name="graphics">graphics object</param>
			internal abstract void DoPlot(Graphics graphics);

			/// <summary>
			/// Calculates the Y position of an object
			/// </summary>
			/// <param name="price">price to calculate the Y position for</param>
			protected int GetYPos(double price)
			{
				// Maps price linearly so max sits at the top edge and min at the bottom, since
				// pixel Y grows downward. Example: top 0, height 200, min 100, max 110 and price
				// 105 give 200 - 0.5 * 200 = 100.
				return (int)(bounds.Y + bounds.Height - (price - min) / (max - min) * bounds.Height);
			}

			/// <summary>
			/// Calculates X value for a bars ago
			/// </summary>
			/// <param name="barNo">bar number to calculate the X position for</param>
			protected int GetXPos(int barNo)
			{
				// The middle of the bar's slot, counted from the first painted bar, BarSpace pixels
				// a bar. Example: X 0, BarSpace 6 and a barNo one above FirstBarPainted give 9.
				return (int)((bounds.X + (barNo - plotObjects.chartControl.FirstBarPainted + .5f) * plotObjects.chartControl.BarSpace));
			}

			/// <summary>
			/// Calculates BarNo taking into account right space in a chart
			/// </summary>
			/// <param name="barIdx"></param>
			internal int FutureAdjustedBarNo(int barIdx)
			{
				// A fitted point at bar 0 is mapped at the last bar of the source.
				if(fitToChart && barIdx == 0)
					barIdx = plotObjects.barInfo.LastBar;
				
				// remap to rightmost space bars 
				if (barIdx >= 0)
					return barIdx;
				
				// Example with CurrentBar 100: an index of 3 stays 3 above, and -3 maps to 103
				// here.
				return plotObjects.CurrentBar - barIdx;
			}

			/// <summary>
			/// Pixel X of the anchor bar, after the fit-to-chart and future-bar remapping.
			/// </summary>
			internal int X
			{
				get
				{
					return GetXPos(FutureAdjustedBarNo(barIdx));
				}
			}

			internal int Y
			{
				get
					{
						return GetYPos(price);
					}
			}

			internal bool BackFromTheFuture { set{backFromTheFuture = value;}}


		}
		
		/// <summary>
		/// Adds a second point, endBars and price2, and a pen built from color, width and dash
		/// style; the end point goes through the same bar remapping and price scale as the anchor.
		/// </summary>
		internal abstract class PlotShape : PlotObject
		{
			internal			DashStyle dashStyle;				// Line mode - DashStyle
			internal			float width;							// Line mode - DashStyle width
			internal			Pen pen;

			internal	int		endBars;
			internal	double	price2;

			/// <summary>
			/// The pen is built on the first plot, not in the constructor; FillShape and Text call
			/// this from their own Create.
			/// </summary>
			internal override void Create()
			{
				pen = new Pen(color, width);
				pen.DashStyle = dashStyle;
				created = true;
			}
			/// <summary>
			/// Creates new Shape drawing object
			/// </summary>
			/// <param name="tag"></param>
			/// <param name="startBars"></param>
			/// <param name="startY"></param>
			/// <param name="endBars"></param>
			/// <param name="endY"></param>
			/// <param name="color"></param>
			/// <param name="dashStyle"></param>
			/// <param name="width"></param>
			internal PlotShape(string tag, int startBars, double startY, int endBars, double endY, Color color, DashStyle dashStyle, int	width)
				: base(tag, startBars, startY, color)
			{
				this.price2 = endY;
				this.endBars = endBars;
				this.dashStyle = dashStyle;
				this.width = width;
			}

			/// <summary>
			/// Counts both endpoints, so the range covers each end of a line or box.
			/// </summary>
			public override void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
			{
				if (price > max)
					max = price;
				if (price < min)
					min = price;
				
				if (price2 > max)
					max = price2;
				if (price2 < min)
					min = price2;
			}
		

			internal int X2
			{
				get
				{
					return GetXPos(FutureAdjustedBarNo(endBars));
				}
			}
			internal int Y2
			{
				get
					{
						return GetYPos(price2);
					}
			}
		}

		internal class Line : PlotShape
		{
			/// <summary>
			/// Plots a line
			/// </summary>
			/// <param name="graphics"></param>
			internal override void DoPlot(Graphics graphics)
			{
				// The store's skip rule checks only the anchor's bar, so the end point may be a
				// remapped future bar.
				graphics.DrawLine(pen, X, Y, X2, Y2);
			}
			
			internal Line(string tag, int startBars, double startY, int endBars, double endY, Color color, DashStyle dashStyle, int width)
				:	base(tag, startBars, startY, endBars, endY, color, dashStyle, width) {}
		}

		/// <summary>
		/// Shape with a fill brush whose alpha comes from opacity; the outline pen is fixed at
		/// solid, width 1.
		/// </summary>
		internal abstract class FillShape : PlotShape
		{
			internal	Color			backColor;
			internal	int				opacity;
			internal	SolidBrush		brush;
			
			internal	FillShape(string	tag,
						 int			startBars,
						 double			startY,
						 int			endBars,
						 double			endY,
						 Color			color,
						 Color			backColor,
						 int			opacity)
				: base(tag, startBars, startY, endBars, endY, color, DashStyle.Solid, 1)
			{
				// Opacity is a percentage: values above 100 are cut to 100, and the result becomes
				// alpha. Example: 50 gives (int)(0.5 * 255) = 127, and 0 gives a fully transparent
				// fill.
				if(opacity > 100)
					opacity = 100;
				this.backColor = Color.FromArgb((int)(opacity / 100.0 * 255), backColor);
				this.opacity = opacity;
			}
			
			internal override void Create()
			{
				// base.Create makes the outline pen first; the fill brush uses backColor with the
				// alpha already folded in by the constructor.
				base.Create();
				this.brush = new SolidBrush(backColor);
				created = true;
			}
		}

		internal class Rectangle : FillShape
		{
			internal Rectangle(string				tag,
						 int			startBars,
						 double			startY,
						 int			endBars,
						 double			endY,
						 Color			color,
						 Color			backColor,
						 int			opacity)
				: base(tag, startBars, startY, endBars, endY, color, backColor, opacity)
			{}
			
			internal override void DoPlot(Graphics graphics)
			{
				// Fill comes before the outline so the border stays visible. The box spans the two
				// points whichever way round they lie.
				graphics.FillRectangle(brush, Math.Min(X, X2), Math.Min(Y, Y2), Math.Abs(X2 - X), Math.Abs(Y2 - Y));
				graphics.DrawRectangle(pen, Math.Min(X, X2), Math.Min(Y, Y2), Math.Abs(X2 - X), Math.Abs(Y2 - Y));
			}


		}
		
		/// <summary>
		/// Text anchored at one point; the FillShape base gets -1 and 0 as its end bar and end
		/// price.
		/// </summary>
		internal class Text : FillShape
		{
			internal	string	text;
			internal	Font	Font;
			internal	Color	textColor;
			int yOffset;
			private SolidBrush textBrush;
			internal StringFormat stringFormat;
			internal StringAlignment vAlignment;


			internal Text(string	tag,
						 string		text,
						 Font		font,
						 StringAlignment alignment,
						 int		startBars,
						 double		startY,
						 Color		textColor,
						 Color		color,
						 Color		backColor,
						 int		opacity)
				: base(tag, startBars, startY, -1, 0, color, backColor, opacity)
			{
				this.text = text;
				this.Font = font;
				this.textColor = textColor;
				// alignment is kept as the vertical alignment that Create copies into
				// LineAlignment.
				this.vAlignment = alignment;
			}

			/// <summary>
			/// Font line height in whole pixels for the chart's graphics; a Graphics object is made
			/// and disposed on each call.
			/// </summary>
			private int GetFontY()
			{
                using (Graphics graphics = plotObjects.chartControl.CreateGraphics())
                    return (int)Font.GetHeight(graphics);
			}

            /// <summary>
            /// Measured text size placed at the anchor's pixel point, which depends on the bounds
            /// and range from the last Plot; the vertical alignment used when drawing is not
            /// applied to this rectangle.
            /// </summary>
            internal RectangleF GetBounds(ChartControl chartControl)
            {
                using (Graphics graphics = chartControl.CreateGraphics())
                {
                    SizeF size = graphics.MeasureString(text, Font);
                    return new RectangleF(X, Y, size.Width, size.Height);
                }
            }

			/// <summary>
			/// NoWrap keeps the text on one line; LineAlignment decides whether Y is the top,
			/// middle or bottom of the text, while the horizontal start stays at X.
			/// </summary>
			internal override void Create()
			{
				textBrush = new SolidBrush(textColor);
				stringFormat = new StringFormat(StringFormatFlags.NoWrap);

				stringFormat.LineAlignment = vAlignment;
				base.Create();
				created = true;
			}
			
			internal override void DoPlot(Graphics graphics)
			{
				graphics.DrawString(text, Font, textBrush, X, Y, stringFormat);
			}
		}
		
		/// <summary>
		/// Small shape with optional centered text, shifted on screen by xOffset and yOffset. Dot,
		/// Diamond, TriangleMarker and Signal fill pointArray in DoPlot and then call the base
		/// DoPlot.
		/// </summary>
		internal abstract class Marker : PlotObject
		{
			internal	Point[]			pointArray;			// Array used to draw a diamond or triangle
			internal    string			text;
			internal    bool			up;
			
			internal	int     		width = 0;
			internal	bool			frame = false;

			internal	Font			TextFont;
			internal	StringFormat	strFormat;
			internal	SolidBrush		brush;
			internal	Pen				pen;
			internal    SolidBrush		textBrush;
			internal  	int				markerHeight;
			/// <summary>
			/// Neighbour step count set by Adjust; yOffset becomes this count times Height.
			/// </summary>
			internal	int				adjustedDistance 	= 0;
			internal	int				xOffset 			= 0;
			internal	int				yOffset 			= 0;
			/// <summary>
			/// When set, the polygon is bordered with pen after filling; Diamond turns it on in
			/// Create.
			/// </summary>
			internal bool outline = false;


			/// <summary>
			/// Null text becomes an empty string, and the format centers the text both ways on the
			/// anchor point.
			/// </summary>
			internal Marker(string tag, int startBars, double startY, Color color, string text, bool up) : base(tag, startBars, startY, color)
			{
				
				this.textBrush	= new SolidBrush(color);
				this.text 		= text == null ? "" : text;
				this.up			= up;
				
				strFormat 					= new StringFormat();
				strFormat.Alignment			= StringAlignment.Center;
				strFormat.LineAlignment		= StringAlignment.Center;
			}
			
			internal override void DoPlot(Graphics graphics)
			{
				// The chart's font is used when no TextFont was given.
				if(TextFont == null)
					TextFont = plotObjects.chartControl.Font;

		    	// The whole marker is drawn shifted by its offsets. With outline set the shape is
		    	// filled and then bordered; without a point array only the text is drawn.
		    	graphics.TranslateTransform(xOffset, yOffset);
		    	if(pointArray != null)
		        {
		        	if(outline)
			        {
		        		graphics.FillPolygon(brush, pointArray);
						graphics.DrawPolygon(pen, pointArray);
			        }
		        	else
			        {
						graphics.FillPolygon(brush, pointArray);
			        }

		        }

		   		if(text != null)
				{
					graphics.DrawString(text, TextFont, textBrush, X, Y, strFormat);	
				}
				// Undoes the shift so later drawing on the same Graphics is not moved.
				graphics.TranslateTransform(-xOffset, -yOffset);
			}
			
			/// <summary>
			/// Measured text height plus one pixel for every 110 pixels of panel height, by integer
			/// division. Example: a 440-pixel panel adds 4.
			/// </summary>
			internal int Height
			{
			    get
				{
					if(TextFont == null)
						TextFont = plotObjects.chartControl.Font;

					SizeF size;
					using (Graphics graphics = plotObjects.chartControl.CreateGraphics())
						size = graphics.MeasureString(text, TextFont, width, strFormat);
					return (bounds.Height / 110 + (int)size.Height);
					
				}
			}
		    
			/// <summary>
			/// Adjusts markers position against a neighbor marker
			/// </summary>
			/// <param name="friend">a marker to adjust against</param>
			internal void Adjust(Marker friend)
			{
				// do not adjust markers with user-assigned Y offset
				if(plotObjects.objects.ContainsKey(tag) && yOffset < 0)
					return;
				
				// Markers closer than 25 pixels vertically push apart: the friend's count goes
				// down, this one's goes up and its offset becomes count times Height. Example:
				// counts 0 and 0 become -1 and 1, and this marker moves down one Height. When the
				// friend is this same object the two steps cancel. Farther apart, the count resets
				// to 0 but the offset is kept.
				if(Math.Abs(Y - friend.Y) < 25)
				{
					friend.adjustedDistance --;
					adjustedDistance ++;
					yOffset = adjustedDistance * Height;
				}
				else
					adjustedDistance = 0;
			}
		}
		
		/// <summary>
		/// Trade marker drawn as a triangle; the constructor hands price, not extremePrice, to the
		/// base as the anchor.
		/// </summary>
		internal class Signal : Marker
		{
			internal	int     	markerPlotMode;
			internal    double		executionPrice; // used for Entry/Exit markers

			internal Signal(string	tag,
						    int     startBars,
						    double  extremePrice,
						    double  price,
						    Color   color,
						    string 	text,
						    bool	up)
			    : base(tag, startBars, price, color, text, up)
			{
					executionPrice = price;
			}

			internal override void Create()
			{
				// no frame in this marker
				frame = false;

				pen = new Pen(color, 1);
				brush = new SolidBrush(color);
		
				// The chart style is matched by its full type name; under that style every signal
				// takes the upward offsets.
				bool isMtChartStyle = plotObjects.chartControl.ChartStyleType.ToString() == "NinjaTrader.Gui.Chart.ChartStyleInstances.MtChartStyle";

				// With outline off, which is Marker's default, up gives an offset of 2 and down
				// gives -5; a negative offset also makes Adjust leave the marker alone while its
				// tag is stored.
				if(up || isMtChartStyle)
				{
					if(outline)
						yOffset = 5;
					else
						yOffset = 2;
				}
				else
				{
					if(outline)
						yOffset = -2;
					else
						yOffset = -5;
				}
				created = true;
			}

			internal override void DoPlot(Graphics graphics)
			{
				// Mode above zero: a flat triangle 20 pixels wide and 3 tall with its point on the
				// price and its base above for up, below for down. Otherwise the 20-pixel base
				// sits on the price and the point is 10 pixels above for up or below for down.
				if(markerPlotMode > 0)
					pointArray = new Point[]{	
										new Point(X - 10, Y + (up ? -3 : 3)),
										new Point(X + 10, Y + (up ? -3 : 3)),
										new Point(X, Y)};
				else
					pointArray = new Point[]{	
											new Point(X - 10, Y),
											new Point(X + 10, Y),
											new Point(X, Y + (up ? -10 : 10))};
				base.DoPlot(graphics);
			}
		}
		
		/// <summary>
		/// Blue signal whose text is drawn centered on the anchor.
		/// </summary>
		internal class Entry : Signal
		{
			internal Entry(string	tag,
                           string	text,
                           int     barNo,
                           double  extremePrice,
                           double  price,
                           bool    up) : base(tag, barNo, extremePrice, price, Color.Blue, text, up)
			{
			}
		}
		
		internal class Exit : Signal
		{
			internal Exit(string 	tag,
						  string	text,
						  int     barNo,
						  double  extremePrice,
						  double  price,
						  bool    up)
            : base(tag, barNo, extremePrice, price, Color.Red, text, up)
            {
                // The direction given is flipped, so an exit passed up true is drawn and offset as
                // a downward marker.
                this.up = !up;
            }
		}
		
		/// <summary>
		/// The pen and brush are made here rather than in Create; outline stays off, so only the
		/// fill is drawn.
		/// </summary>
		internal class Dot : Marker
		{
			internal Dot(string tag, int startBars, double startY, Color color)
			    : base(tag, startBars, startY, color, null, false)
	        {
				pen		= new Pen(color, 1);
				brush	= new SolidBrush(color);
	        }

			internal override void DoPlot(Graphics graphics)
			{
			    // A dot 2 pixels out from the price each way.
			    pointArray = new Point[]{	
			        					new Point(X, Y - 2),
			        					new Point(X + 2, Y),
			        					new Point(X, Y + 2),
			        					new Point(X - 2, Y)};
			    base.DoPlot(graphics);
			}

		}
		
		internal class Square : Marker
		{
			internal Square(string tag, int startBars, double startY, Color color)
			    : base(tag, startBars, startY, color, null, false)
	        {
				pen		= new Pen(color, 1);
				brush	= new SolidBrush(color);
	        }
	
			internal override void DoPlot(Graphics graphics)
			{
	            // Smoothing is turned off so the tiny box is drawn without anti-aliasing, and is
	            // set to HighQuality afterwards whatever mode was in use before. This DoPlot does
	            // not call the base, so offsets and text are not applied.
	            graphics.SmoothingMode = SmoothingMode.None;
				graphics.FillRectangle(brush, X - 1, Y - 1, 2, 2);
				graphics.DrawRectangle(pen, X - 1, Y - 1, 2, 2);
	            graphics.SmoothingMode = SmoothingMode.HighQuality;
			}
		}
		
		internal class Diamond : Marker
		{
			internal Diamond(string tag, int startBars, double startY, Color color)
			    : base(tag, startBars, startY, color, null, false)
	        {}

            internal override void Create()
            {
				pen				= new Pen(color, 1);
				brush			= new SolidBrush(color);
                outline = true;
                // Alternates by bar so neighbouring diamonds sit on opposite sides: an even
                // distance from the current bar gives 2, odd gives -2. Example: current bar 100
                // and bar 97 give 3, so -2. An odd negative distance also gives -2, since C# keeps
                // the sign in %.
                yOffset = (plotObjects.CurrentBar - barIdx) % 2 == 0 ? 2 : -2;
                created = true;
            }

			internal override void DoPlot(Graphics graphics)
			{
				// Corners 4 pixels above, right of, below and left of the price.
				pointArray = new Point[]{
										new Point(X, Y - 4),
										new Point(X + 4, Y),
										new Point(X, Y + 4),
										new Point(X - 4, Y)};
				base.DoPlot(graphics);
			}
		}
		
		internal class TriangleMarker : Marker
		{
			internal TriangleMarker(string tag, int startBars, double startY, Color color, string text, bool up)
			    : base(tag, startBars, startY, color, text, up)
	        {}
	
			internal override void Create()
			{
				// Up triangles move 2 pixels down and down triangles 5 up; the negative offset
				// keeps down triangles out of Adjust while their tag is stored.
				yOffset = up ? 2 : -5;
				pen		= new Pen(color, 1);
				brush	= new SolidBrush(color);
				created = true;
			}

			internal override void DoPlot(Graphics graphics)
			{
				// The tip 4 pixels above the price and the base 4 below it, or the other way round
				// for a downward triangle.
				int tip = up ? -4 : 4;
				pointArray = new Point[]{
										new Point(X, Y + tip),
										new Point(X + 4, Y - tip),
										new Point(X - 4, Y - tip)};
				base.DoPlot(graphics);
			}
		}
		
		/// <summary>
		/// The bar source the store needs: the index of the last bar and a bars-ago to bar-number
		/// conversion.
		/// </summary>
		internal interface IBarInfo
		{
			int LastBar {get;}
			int TranslateBarNo(int barNo);
		}
		
		/// <summary>
		/// Reads the indicator on each call, so conversions use the indicator's bar at the moment
		/// of the Draw call.
		/// </summary>
		internal class BarsInfo : IBarInfo
		{
			private	Indicator ind;
			
			internal BarsInfo(Indicator ind)
			{
				this.ind = ind;
			}

			public double Low(int barsAgo)
			{
				return ind.Low[barsAgo];
			}

			public double High(int barsAgo)
			{
				return ind.High[barsAgo];
			}

			public int CurrentBar
			{
				get { return ind.CurrentBar; }
			}

			public int LastBar
			{
				// An empty bar series gives -1.
				get { return ind.Bars.Count - 1; }
			}

			public int TranslateBarNo(int barNo)
			{
				// Example: with CurrentBar 105, 3 becomes 102 and -2 becomes 107.
				return ind.CurrentBar - barNo;
			}
		}

		/// <summary>
		/// Keeps plot objects to be plotted
		/// </summary>
		internal Dictionary<string, PlotObject>	objects;
		/// <summary>
		/// Every object the Draw methods made, in creation order, including ones later replaced or
		/// removed under their tag; it is emptied only in RemoveDrawObjects.
		/// </summary>
		List<PlotObject> adjustable;

		/// <summary>
		/// AdjustMarkers does nothing unless this is set, and clears it after one pass.
		/// </summary>
		private bool needAdjustment;
		
		internal IBarInfo	barInfo;

        /// <summary>
        /// Snapshot of the current bar, taken at construction and replaced by SetCurrentBar.
        /// FutureAdjustedBarNo and Diamond read it, while ToBars asks barInfo afresh, so the two
        /// can differ until SetCurrentBar is called.
        /// </summary>
        private int currentIdx;
		/// <summary>
		/// True when built from an indicator: Draw methods then take bars-ago offsets, and Plot
		/// skips bar 0 and bars before the first painted one. False means callers pass bar numbers
		/// directly.
		/// </summary>
		private bool fromIndicator;

		internal  bool FromIndicator 
		{ 
			get{return fromIndicator;} 
			set{fromIndicator = value;} 
		}

		internal void SetCurrentBar(int idx)
		{
			currentIdx = idx;
		}

        public int CurrentBar
		{ get { return currentIdx; } }

      	/// Creates new PlotObjects
		/// <param name="ind"></param>
		/// <param name="chartControl"></param>

      	internal PlotObjects(Indicator ind, ChartControl chartControl)
      	{
            // Indicator mode leaves removedList, userMap and objectsMap unset, so code running in
            // this mode must not touch them.
            this.fromIndicator = true;
            currentIdx = ind.CurrentBar;
			objects = new Dictionary<string, PlotObject>();
			adjustable = new List<PlotObject>();
			this.chartControl = chartControl;
			this.barInfo = new BarsInfo(ind);
	    }
	    
      	/// Creates new PlotObjects on the indicator's chart
      	internal PlotObjects(Indicator ind) : this(ind, ind.ChartControl)
      	{
      	}
	    
  	    /// <summary>
  	    /// Bar-source mode starts at the source's last bar and creates all the lists.
  	    /// </summary>
  	    internal PlotObjects(IBarInfo barInfo, ChartControl chartControl)
  	    {
  	    	fromIndicator = false;
			currentIdx = barInfo.LastBar;
			objects = new Dictionary<string, PlotObject>();
			adjustable = new List<PlotObject>();
			removedList = new List<PlotObject>();
			userMap = new Dictionary<long, long>();
			objectsMap = new Dictionary<long, PlotObject>();
			this.barInfo = barInfo;
			this.chartControl = chartControl;
  	    }
  	    
  	    internal int removedListIterator;
  	    internal  IEnumerator<string> objectsListIterator;
		internal  List<PlotObject> removedList;
		internal Dictionary<long, PlotObject> objectsMap;
		internal Dictionary<long, long> userMap;
		internal ChartControl chartControl;
		
		/// <summary>
		/// In bar-source mode the removed list is emptied first. The tag iterator is then advanced:
		/// while it yields items the removed-list position restarts at 0, and once it is exhausted
		/// the adjustable list is emptied and adjustment switched off. The iterator must be
		/// assigned before this is called.
		/// </summary>
		internal void RemoveDrawObjects()
		{
			if(fromIndicator)
			{
				// nothing to do
			}
			else
			{
				// mark obsolete plot objects - otherwise new objects will added on top of them
				removedList.Clear();
			}
			
			if(objectsListIterator.MoveNext())
			{
				removedListIterator = 0;
			}
			else
			{
				adjustable.Clear();
				needAdjustment = false;
				return;
			}
			
		}

	    internal void RemoveDrawObject(string tag)
	    {
	    	// Only the tag's entry goes; the object stays in the adjustable list.
	    	objects.Remove(tag);
		}

		internal PlotObject	GetDrawObject(string tag)
		{
			PlotObject obj;
			// A missing tag gives null.
			objects.TryGetValue(tag, out obj);
			return obj;
		}
		
		/// <summary>
		/// Example with the indicator on bar 105: 3 bars ago becomes bar 102.
		/// </summary>
		internal int ToBars(int barsAgo)
		{
			return barInfo.TranslateBarNo(barsAgo);
		}

		/// <summary>
		/// Indicator mode turns both offsets into bar numbers through ToBars; otherwise they are
		/// used as bar numbers. A tag already in use is replaced, and the line is also added to the
		/// adjustable list.
		/// </summary>
		internal Line DrawLine(string tag, int startBarsAgo, double startY, int endBarsAgo, double endY, Color color)
		{
			int startBars, endBars;
			
			if(fromIndicator)
			{
				startBars = ToBars(startBarsAgo);
				endBars = ToBars(endBarsAgo);
			}
			else
			{
				startBars = startBarsAgo;
				endBars = endBarsAgo;
			}
				
			Line item = new Line(tag, startBars, startY, endBars, endY, color, DashStyle.Solid, 1);

			item.plotObjects = this;

			Add(item);

			adjustable.Add(item);

			return item;
		}
		
		/// <summary>
		/// Same as the plain DrawLine but with the caller's dash style and width for the pen.
		/// </summary>
		internal Line DrawLine(string tag, int startBarsAgo, double startY, int endBarsAgo, double endY, Color color, DashStyle dashStyle, int width)
		{
			int startBars, endBars;
			
			if(fromIndicator)
			{
				startBars = ToBars(startBarsAgo);
				endBars = ToBars(endBarsAgo);
			}
			else
			{
				startBars = startBarsAgo;
				endBars = endBarsAgo;
			}
				
			Line item = new Line(tag, startBars, startY, endBars, endY, color, dashStyle, width);

			item.plotObjects = this;
			
			Add(item);

			adjustable.Add(item);
			
			return item;
		}
		
		internal Rectangle DrawRectangle(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			// Outline and fill share one color at opacity 0, so only the outline shows.
			return DrawRectangle(tag, startBar, startY, endBar, endY, color, color, 0);
		}

		internal Rectangle DrawRectangle(string tag, int startBar, double startY, int endBar, double endY, Color color, Color backColor, int opacity)
		{
			int startBars, endBars;
			
			if(fromIndicator)
			{
				startBars = ToBars(startBar);
				endBars = ToBars(endBar);
			}
			else
			{
				startBars = startBar;
				endBars = endBar;
			}
				
			Rectangle item = new Rectangle(tag, startBars, startY, endBars, endY, color, backColor, opacity);

			item.plotObjects = this;
			
			Add(item);

			adjustable.Add(item);
			
			return item;
		}
		internal Text DrawText(string tag, string text, int barsAgo, double y, Color color)
		{
			// Defaults: chart font, text centered vertically on the price, transparent outline and
			// fill at opacity 0.
			return DrawText(tag, text, barsAgo, y, color, chartControl.ChartFont, StringAlignment.Center, Color.Transparent, Color.Transparent, 0);
		}

		internal Text DrawText(string tag, string text, int barsAgo, double y, Color textColor, Font font, StringAlignment alignment, Color outlineColor, Color backColor, int opacity)
		{
			int barNo;
			
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;
				
			// textColor colors the string, outlineColor becomes the shape's pen color, and
			// backColor with opacity becomes its fill.
			Text item = new Text(tag, text, font, alignment, barNo, y, textColor, outlineColor, backColor, opacity);

			item.plotObjects = this;

			Add(item);

			adjustable.Add(item);
			
			return item;
		}

		internal Marker DrawSquare(string tag, int barsAgo, double price, Color color)
		{
			int barNo;
			
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;
				
			Square item = new Square(tag, barNo, price, color);

			item.plotObjects = this;

			Add(item);

			adjustable.Add(item);
			
			return item;
		}
		
		internal Marker DrawDiamond(string tag, int barsAgo, double price, Color color)
		{
			int barNo;
			
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;
				
			Diamond item = new Diamond(tag, barNo, price, color);

			item.plotObjects = this;

			Add(item);

			adjustable.Add(item);
			
			return item;
		}
		
		internal Marker DrawDot(string tag, int barsAgo, double price, Color color)
		{
			int barNo;
			
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;
				
			Dot item = new Dot(tag, barNo, price, color);

			item.plotObjects = this;
			
			Add(item);

			adjustable.Add(item);
			
			return item;
		}

		/// <summary>
		/// The text is drawn centered on the marker; up sets both the point direction and the
		/// offset chosen in Create.
		/// </summary>
		internal Marker DrawTriangleMarker(string tag, int barsAgo, double price, Color color, string text, bool up)
		{
			
			int barNo;
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;
				
			TriangleMarker item = new TriangleMarker(tag, barNo, price, color, text, up);
			
			item.plotObjects = this;
			
			Add(item);

			adjustable.Add(item);
			
			return item;
		}
		
		internal Signal DrawEntry(string name, int barsAgo, double price, bool up, double high, double low)
		{
			int barNo;
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;

			// An up entry passes the bar's high as the extreme price and a down one the low; the
			// marker itself is anchored at price.
			double xPrice = up ? high : low;
			
			// This overload uses the name as both tag and label, so a second entry with the same
			// name replaces the first.
			Signal item = new Entry(name, name, barNo, xPrice, price, up);
			
			item.plotObjects = this;

			Add(item);

			adjustable.Add(item);
			
			return item;
		}

		internal Signal DrawEntry(string tag, string name, int barsAgo, double price, bool up, double high, double low)
		{
			int barNo;
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;

			double xPrice = up ? high : low;
			
			Entry item = new Entry(tag, name, barNo, xPrice, price, up);

			item.plotObjects = this;

			Add(item);

			adjustable.Add(item);
			
			return item;
		}
		
		public void RemoveEntry()
		{
		}
		
		/// <summary>
		/// Extremes come as low then high, the reverse of DrawEntry; up picks the low as extreme
		/// price.
		/// </summary>
		internal Signal DrawExit(string name, int barsAgo, double price, bool up, double low, double high)
		{
			int barNo;
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;

			double xPrice = up ? low : high;
				
			Signal item = new Exit(name, name, barNo, xPrice, price, up);			
			
			item.plotObjects = this;
			
			Add(item);

			adjustable.Add(item);
			
			return item;
		}
		
		internal Signal DrawExit(string tag, string name, int barsAgo, double price, bool up, double low, double high)
		{
			int barNo;
			if(fromIndicator)
				barNo = ToBars(barsAgo);
			else
				barNo = barsAgo;

			double xPrice = up ? low : high;
			
			Exit item = new Exit(tag, name, barNo, xPrice, price, up);			
			
			item.plotObjects = this;
			
			Add(item);

			adjustable.Add(item);
			
			return item;
		}
		
		internal void Add(PlotObject obj)
		{
			// Indexing by tag replaces any object already stored under it; the back reference is
			// set here too for objects added without a Draw method.
			objects[obj.tag] = obj;
			obj.plotObjects = this;
		}

		int AdjustedLastBarPainted()
		{
			// In indicator mode, when the painted span is shorter than the gap from the last
			// painted bar to the current bar, the result is the first painted bar plus that gap.
			// Example: first 50, last 80, current 120: span 30 is under 40, giving 90. Otherwise a
			// last painted bar of 0 means the current bar.
			if(chartControl.LastBarPainted - chartControl.FirstBarPainted < CurrentBar - chartControl.LastBarPainted && fromIndicator)
				return chartControl.FirstBarPainted + CurrentBar - chartControl.LastBarPainted;
			
			return chartControl.LastBarPainted == 0 ? CurrentBar : chartControl.LastBarPainted;
		}

		public void AdjustMarkers()
		{
			if(! needAdjustment)
				return;
			
			// A fitted object at bar 0 is moved to the source's last bar for good here, while
			// FutureAdjustedBarNo only remaps it when positioning.
			foreach(PlotObject obj in adjustable)
			{
				if(obj.barIdx == 0 && obj.fitToChart)
				{
					obj.barIdx = barInfo.LastBar;
				}

				// Only markers not tagged GannGrid and lying in the painted bars are spaced; each
				// is adjusted against the object now stored under its own tag, which is itself
				// unless a later Draw replaced it.
				if(obj is Marker 
				   && obj.tag != "GannGrid"
				   && obj.barIdx >= chartControl.FirstBarPainted 
				   && obj.barIdx <= chartControl.LastBarPainted)
				    ((Marker)obj).Adjust((Marker)objects[obj.tag]);
			}
			
			needAdjustment = false;
		}
		
		public void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
		{
			foreach(KeyValuePair<string, PlotObject> obj in objects)
			{
				// Same filter as Plot, so the range counts only objects that will be drawn; &&
				// binds before ||, so bar 0 is skipped only in indicator mode.
				if(fromIndicator && obj.Value.barIdx == 0 || obj.Value.barIdx < (fromIndicator ? chartControl.FirstBarPainted : 0))
					continue;
				
				obj.Value.GetMinMaxValues(chartControl, ref min, ref max);
			}
		}
		
		internal void Plot(Graphics graphics, System.Drawing.Rectangle bounds, double min, double max)
		{
			// Spacing runs before drawing, and each object's Create runs on its first plot after
			// that, so an offset Create sets replaces any an earlier Adjust gave.
			AdjustMarkers();

			foreach(PlotObject obj in objects.Values)
			{
				if(fromIndicator && obj.barIdx == 0 || obj.barIdx < (fromIndicator ? chartControl.FirstBarPainted : 0))
					continue;
				
				// Dictionary enumeration order is not specified, so this code does not fix which
				// overlapping object is drawn on top.
				obj.Plot(graphics, bounds, min, max);
			}
			
		}
	}
}

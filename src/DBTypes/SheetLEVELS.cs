/*
 * Exposes rows of type LEVELS, fetched from a remote sheet, in several ways: enumeration, position
 * and ID indexers, a raw array view, and one property per fixed row position. All of these read
 * the single _rows field, which this class assigns only from the callback that CoroutineLoad
 * passes to SheetFeed.Load. Reload builds the request address, makes a holder GameObject and hands
 * DB_load.Load the enumerator from CoroutineLoad, so rows arrive later, not during the call.
 * Callers therefore need the load to finish, signalled through onCallLoaded, before reading. Until
 * _rows is assigned, every member that reads it, Length included, throws NullReferenceException.
 */
namespace DBTypes {
	public partial class SheetLEVELS:System.Collections.IEnumerable {
		 /// <summary>
		 /// Has no initializer here, so it starts null. Each run of the CoroutineLoad callback
		 /// replaces the whole array reference, and nothing in this class writes single elements,
		 /// so rows are only as current as the last completed load.
		 /// </summary>
		 private LEVELS[] _rows;
		/// <summary>
		/// Non-generic enumeration: the sheet itself, not the array, goes to SheetEnumerator.
		/// Current is typed object, so foreach (LEVELS level in sheet) inserts a cast for each
		/// item.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return new SheetEnumerator(this);
		}

		/// <summary>
		/// Row count taken straight from the array: 0 for an empty sheet, and
		/// NullReferenceException before any rows are assigned.
		/// </summary>
		public int Length {
			get {
				  return _rows.Length;
			}
		}

		/// <summary>
		/// Positional lookup with no range check of its own: with Length 5, idx 0 to 4 return rows,
		/// while idx 5 or -1 throws IndexOutOfRangeException from the array access.
		/// </summary>
		public LEVELS this[int idx] {
			get {
				return _rows[idx];
			}
		}

		/// <summary>
		/// Linear scan from index 0 comparing each row's ID with id using ==, so each call costs up
		/// to Length comparisons. When IDs repeat, the first matching row wins, and null comes back
		/// when nothing matches, so callers must check for null. A null element in _rows makes
		/// reading its ID throw NullReferenceException before later rows are checked.
		/// </summary>
		public LEVELS this[string id] {
			get {
				// i starts at 0 and rises by one, so i != _rows.Length stops right after the last
				// index. An empty array skips the loop entirely and reaches return null.
				for(int i=0;i!=_rows.Length;i++)
				{
					if(_rows[i].ID==id)
						return _rows[i];
				}
				return null;
			}
		}

		/// <summary>
		/// Hands out the internal array itself, with no copy: writing into the returned array
		/// changes what both indexers and the named properties return. Because a later load
		/// replaces _rows instead of refilling it, an array obtained earlier keeps the old rows.
		/// </summary>
		public LEVELS[] ToArray() {
			return _rows;
		}



			/// <summary>
			/// Each named property returns the row at one fixed position, running from 0 for this
			/// first property up to 321 for the last, one apiece in declaration order. The name is
			/// never checked against the row's ID or contents, so the mapping holds only while the
			/// sheet keeps its row order. If a row is inserted, each later property returns the row
			/// that used to belong to the property before it. A shorter sheet makes the high
			/// positions throw IndexOutOfRangeException.
			/// </summary>
			public LEVELS colors { get {
				return _rows[0];
			}}
			public LEVELS numbers { get {
				return _rows[1];
			}}
			public LEVELS weather { get {
				return _rows[2];
			}}
			public LEVELS bodiesofwater { get {
				return _rows[3];
			}}
			public LEVELS teamsports { get {
				return _rows[4];
			}}
			public LEVELS arcadegames { get {
				return _rows[5];
			}}
			public LEVELS rainbow { get {
				return _rows[6];
			}}
			public LEVELS thesolarsystem { get {
				return _rows[7];
			}}
			public LEVELS preciousstones { get {
				return _rows[8];
			}}
			public LEVELS orchestrainstruments { get {
				return _rows[9];
			}}
			public LEVELS medievallife { get {
				return _rows[10];
			}}
			public LEVELS asiancapitalcities { get {
				return _rows[11];
			}}
			public LEVELS zodiac { get {
				return _rows[12];
			}}
			public LEVELS carpentry { get {
				return _rows[13];
			}}
			public LEVELS vegetables { get {
				return _rows[14];
			}}
			public LEVELS stringedinstruments { get {
				return _rows[15];
			}}
			public LEVELS africancountries { get {
				return _rows[16];
			}}
			public LEVELS rainforestcreatures { get {
				return _rows[17];
			}}
			public LEVELS military { get {
				return _rows[18];
			}}
			public LEVELS valentinesday { get {
				return _rows[19];
			}}
			public LEVELS spices { get {
				return _rows[20];
			}}
			public LEVELS inthebedroom { get {
				return _rows[21];
			}}
			public LEVELS scottishthings { get {
				return _rows[22];
			}}
			public LEVELS poker { get {
				return _rows[23];
			}}
			public LEVELS starwars { get {
				return _rows[24];
			}}
			public LEVELS italy { get {
				return _rows[25];
			}}
			public LEVELS thecolourorange { get {
				return _rows[26];
			}}
			public LEVELS facebook { get {
				return _rows[27];
			}}
			public LEVELS europeancapitalcities { get {
				return _rows[28];
			}}
			public LEVELS hair { get {
				return _rows[29];
			}}
			public LEVELS measurementunits { get {
				return _rows[30];
			}}
			public LEVELS family { get {
				return _rows[31];
			}}
			public LEVELS thingsyouride { get {
				return _rows[32];
			}}
			public LEVELS sailing { get {
				return _rows[33];
			}}
			public LEVELS theavengers { get {
				return _rows[34];
			}}
			public LEVELS madefromplastic { get {
				return _rows[35];
			}}
			public LEVELS tennis { get {
				return _rows[36];
			}}
			public LEVELS eatenwithaspoon { get {
				return _rows[37];
			}}
			public LEVELS europeancountries { get {
				return _rows[38];
			}}
			public LEVELS partsofthebodypairs { get {
				return _rows[39];
			}}
			public LEVELS uspresidents { get {
				return _rows[40];
			}}
			public LEVELS friends { get {
				return _rows[41];
			}}
			public LEVELS moviegenres { get {
				return _rows[42];
			}}
			public LEVELS threelittlepigs { get {
				return _rows[43];
			}}
			public LEVELS radioactivity { get {
				return _rows[44];
			}}
			public LEVELS seafoods { get {
				return _rows[45];
			}}
			public LEVELS allaboutbees { get {
				return _rows[46];
			}}
			public LEVELS thingsthatbreak { get {
				return _rows[47];
			}}
			public LEVELS conjunctions { get {
				return _rows[48];
			}}
			public LEVELS waystosaybig { get {
				return _rows[49];
			}}
			/// <summary>
			/// Position 50: if the loaded array holds exactly 50 rows, this property and every one
			/// after it throw, while all earlier ones still work.
			/// </summary>
			public LEVELS atthebeach { get {
				return _rows[50];
			}}
			public LEVELS cycling { get {
				return _rows[51];
			}}
			public LEVELS landforms { get {
				return _rows[52];
			}}
			public LEVELS oldweapons { get {
				return _rows[53];
			}}
			public LEVELS wordsmeaningbeautiful { get {
				return _rows[54];
			}}
			public LEVELS photography { get {
				return _rows[55];
			}}
			public LEVELS halloween { get {
				return _rows[56];
			}}
			public LEVELS harrypotter { get {
				return _rows[57];
			}}
			public LEVELS predators { get {
				return _rows[58];
			}}
			public LEVELS sandwichfillings { get {
				return _rows[59];
			}}
			public LEVELS shapes { get {
				return _rows[60];
			}}
			public LEVELS pixarcharacters { get {
				return _rows[61];
			}}
			public LEVELS beingadetective { get {
				return _rows[62];
			}}
			public LEVELS badminton { get {
				return _rows[63];
			}}
			public LEVELS inthebathroom { get {
				return _rows[64];
			}}
			public LEVELS latinamericancountries { get {
				return _rows[65];
			}}
			public LEVELS beer { get {
				return _rows[66];
			}}
			public LEVELS thingsthatfly { get {
				return _rows[67];
			}}
			public LEVELS scoobydoo { get {
				return _rows[68];
			}}
			public LEVELS basketball { get {
				return _rows[69];
			}}
			public LEVELS cardgameterms { get {
				return _rows[70];
			}}
			public LEVELS dragons { get {
				return _rows[71];
			}}
			public LEVELS postoffice { get {
				return _rows[72];
			}}
			public LEVELS yarrpirates { get {
				return _rows[73];
			}}
			public LEVELS howtotrainyourdragon { get {
				return _rows[74];
			}}
			public LEVELS antiques { get {
				return _rows[75];
			}}
			public LEVELS modesoftransportation { get {
				return _rows[76];
			}}
			public LEVELS typesofwood { get {
				return _rows[77];
			}}
			public LEVELS reptiles { get {
				return _rows[78];
			}}
			public LEVELS batman { get {
				return _rows[79];
			}}
			public LEVELS fire { get {
				return _rows[80];
			}}
			public LEVELS typesofcandy { get {
				return _rows[81];
			}}
			public LEVELS prepositions { get {
				return _rows[82];
			}}
			public LEVELS supervillains { get {
				return _rows[83];
			}}
			public LEVELS earthquake { get {
				return _rows[84];
			}}
			public LEVELS wizardofoz { get {
				return _rows[85];
			}}
			public LEVELS usstates { get {
				return _rows[86];
			}}
			public LEVELS medicalequipment { get {
				return _rows[87];
			}}
			public LEVELS looneytunescharacters { get {
				return _rows[88];
			}}
			public LEVELS mechanicstoolbox { get {
				return _rows[89];
			}}
			public LEVELS dentistry { get {
				return _rows[90];
			}}
			public LEVELS thingswithfur { get {
				return _rows[91];
			}}
			public LEVELS pizza { get {
				return _rows[92];
			}}
			public LEVELS war { get {
				return _rows[93];
			}}
			public LEVELS supermario { get {
				return _rows[94];
			}}
			public LEVELS animalgroups { get {
				return _rows[95];
			}}
			public LEVELS childrenstoys { get {
				return _rows[96];
			}}
			public LEVELS fruit { get {
				return _rows[97];
			}}
			public LEVELS superheroes { get {
				return _rows[98];
			}}
			public LEVELS partsofthebody { get {
				return _rows[99];
			}}
			public LEVELS jamesbond { get {
				return _rows[100];
			}}
			public LEVELS futurama { get {
				return _rows[101];
			}}
			public LEVELS musicgenres { get {
				return _rows[102];
			}}
			public LEVELS inaburger { get {
				return _rows[103];
			}}
			/// <summary>
			/// This property reads position 104, a different row from the one at position 44 read
			/// by radioactivity above; the two getters share nothing but the array.
			/// </summary>
			public LEVELS radioactive { get {
				return _rows[104];
			}}
			public LEVELS icecreamflavors { get {
				return _rows[105];
			}}
			public LEVELS thepolice { get {
				return _rows[106];
			}}
			public LEVELS babies { get {
				return _rows[107];
			}}
			public LEVELS dance { get {
				return _rows[108];
			}}
			public LEVELS allabouthockey { get {
				return _rows[109];
			}}
			public LEVELS teenagemutantninjaturtles { get {
				return _rows[110];
			}}
			public LEVELS typesofjewellery { get {
				return _rows[111];
			}}
			public LEVELS worldslargestcities { get {
				return _rows[112];
			}}
			public LEVELS sciencefiction { get {
				return _rows[113];
			}}
			public LEVELS desserts { get {
				return _rows[114];
			}}
			public LEVELS allaboutsantaclaus { get {
				return _rows[115];
			}}
			public LEVELS iceagemovie { get {
				return _rows[116];
			}}
			public LEVELS fastfoodmenu { get {
				return _rows[117];
			}}
			public LEVELS gardening { get {
				return _rows[118];
			}}
			public LEVELS spiders { get {
				return _rows[119];
			}}
			public LEVELS breakfastfoods { get {
				return _rows[120];
			}}
			public LEVELS football { get {
				return _rows[121];
			}}
			public LEVELS monopoly { get {
				return _rows[122];
			}}
			public LEVELS eggs { get {
				return _rows[123];
			}}
			public LEVELS internationalcurrency { get {
				return _rows[124];
			}}
			public LEVELS christmasfood { get {
				return _rows[125];
			}}
			public LEVELS peterpan { get {
				return _rows[126];
			}}
			public LEVELS cardgames { get {
				return _rows[127];
			}}
			public LEVELS collectivenounsconsumables { get {
				return _rows[128];
			}}
			public LEVELS typesofshoes { get {
				return _rows[129];
			}}
			public LEVELS thexmen { get {
				return _rows[130];
			}}
			public LEVELS cowboy { get {
				return _rows[131];
			}}
			public LEVELS diner { get {
				return _rows[132];
			}}
			public LEVELS inthejungle { get {
				return _rows[133];
			}}
			public LEVELS modernwarfare { get {
				return _rows[134];
			}}
			public LEVELS crime { get {
				return _rows[135];
			}}
			public LEVELS mrmen { get {
				return _rows[136];
			}}
			public LEVELS golf { get {
				return _rows[137];
			}}
			public LEVELS intheairport { get {
				return _rows[138];
			}}
			public LEVELS dogbreeds { get {
				return _rows[139];
			}}
			public LEVELS englishcities { get {
				return _rows[140];
			}}
			public LEVELS swimming { get {
				return _rows[141];
			}}
			public LEVELS supermarket { get {
				return _rows[142];
			}}
			public LEVELS bones { get {
				return _rows[143];
			}}
			public LEVELS personalhygiene { get {
				return _rows[144];
			}}
			public LEVELS inthefridge { get {
				return _rows[145];
			}}
			public LEVELS thecolourblue { get {
				return _rows[146];
			}}
			public LEVELS monsters { get {
				return _rows[147];
			}}
			public LEVELS ireland { get {
				return _rows[148];
			}}
			public LEVELS cookingterms { get {
				return _rows[149];
			}}
			/// <summary>
			/// Getters keep no cache: each call re-reads _rows, so after a reload the same property
			/// returns whatever row now sits at position 150.
			/// </summary>
			public LEVELS athletics { get {
				return _rows[150];
			}}
			public LEVELS rock { get {
				return _rows[151];
			}}
			public LEVELS americanfootball { get {
				return _rows[152];
			}}
			public LEVELS painting { get {
				return _rows[153];
			}}
			public LEVELS dairy { get {
				return _rows[154];
			}}
			public LEVELS takeout { get {
				return _rows[155];
			}}
			public LEVELS medicine { get {
				return _rows[156];
			}}
			public LEVELS wordsmeaningsad { get {
				return _rows[157];
			}}
			public LEVELS termsofaffection { get {
				return _rows[158];
			}}
			public LEVELS chess { get {
				return _rows[159];
			}}
			public LEVELS camelot { get {
				return _rows[160];
			}}
			public LEVELS themuppetshow { get {
				return _rows[161];
			}}
			public LEVELS healthyfood { get {
				return _rows[162];
			}}
			public LEVELS thesimpsons { get {
				return _rows[163];
			}}
			public LEVELS naturaldisasters { get {
				return _rows[164];
			}}
			public LEVELS allaboutvideogames { get {
				return _rows[165];
			}}
			public LEVELS babyanimals { get {
				return _rows[166];
			}}
			public LEVELS baseball { get {
				return _rows[167];
			}}
			public LEVELS synonymsofbad { get {
				return _rows[168];
			}}
			public LEVELS robinhood { get {
				return _rows[169];
			}}
			public LEVELS inthecinema { get {
				return _rows[170];
			}}
			public LEVELS volcano { get {
				return _rows[171];
			}}
			public LEVELS prey { get {
				return _rows[172];
			}}
			public LEVELS wedding { get {
				return _rows[173];
			}}
			public LEVELS startrek { get {
				return _rows[174];
			}}
			public LEVELS partsofacomputer { get {
				return _rows[175];
			}}
			public LEVELS hairstyles { get {
				return _rows[176];
			}}
			public LEVELS hiking { get {
				return _rows[177];
			}}
			public LEVELS sportsequipment { get {
				return _rows[178];
			}}
			public LEVELS electricity { get {
				return _rows[179];
			}}
			public LEVELS mythicalcreatures { get {
				return _rows[180];
			}}
			public LEVELS inthegym { get {
				return _rows[181];
			}}
			public LEVELS popular80smovies { get {
				return _rows[182];
			}}
			public LEVELS injury { get {
				return _rows[183];
			}}
			public LEVELS disneyanimals { get {
				return _rows[184];
			}}
			public LEVELS commonfears { get {
				return _rows[185];
			}}
			public LEVELS languages { get {
				return _rows[186];
			}}
			public LEVELS wordsmeaninghappy { get {
				return _rows[187];
			}}
			public LEVELS carbrands { get {
				return _rows[188];
			}}
			public LEVELS chinesecalendar { get {
				return _rows[189];
			}}
			public LEVELS boardgames { get {
				return _rows[190];
			}}
			public LEVELS onapizza { get {
				return _rows[191];
			}}
			public LEVELS gymnastics { get {
				return _rows[192];
			}}
			public LEVELS england { get {
				return _rows[193];
			}}
			public LEVELS wordsmeaningugly { get {
				return _rows[194];
			}}
			public LEVELS cheeses { get {
				return _rows[195];
			}}
			public LEVELS riversoftheworld { get {
				return _rows[196];
			}}
			public LEVELS australia { get {
				return _rows[197];
			}}
			public LEVELS clothing { get {
				return _rows[198];
			}}
			public LEVELS tea { get {
				return _rows[199];
			}}
			public LEVELS bfoods { get {
				// Getter bodies only index the array, so any exception here comes from _rows being
				// null or holding fewer than 201 entries, never from the row's contents.
				return _rows[200];
			}}
			public LEVELS thecolourgreen { get {
				return _rows[201];
			}}
			public LEVELS wordsmeaningclever { get {
				return _rows[202];
			}}
			public LEVELS ancientcivilizations { get {
				return _rows[203];
			}}
			public LEVELS wimbledon { get {
				return _rows[204];
			}}
			public LEVELS sherlock { get {
				return _rows[205];
			}}
			public LEVELS metallicelements { get {
				return _rows[206];
			}}
			public LEVELS ancientegypt { get {
				return _rows[207];
			}}
			public LEVELS worldofespionage { get {
				return _rows[208];
			}}
			public LEVELS typesofexercise { get {
				return _rows[209];
			}}
			public LEVELS roomsinahouse { get {
				return _rows[210];
			}}
			public LEVELS spain { get {
				return _rows[211];
			}}
			public LEVELS emotions { get {
				return _rows[212];
			}}
			public LEVELS clocks { get {
				return _rows[213];
			}}
			public LEVELS travel { get {
				return _rows[214];
			}}
			public LEVELS baking { get {
				return _rows[215];
			}}
			public LEVELS appleinc { get {
				return _rows[216];
			}}
			public LEVELS carparts { get {
				return _rows[217];
			}}
			public LEVELS olympicgameshosts { get {
				return _rows[218];
			}}
			public LEVELS shrek { get {
				return _rows[219];
			}}
			public LEVELS cosmetology { get {
				return _rows[220];
			}}
			public LEVELS castles { get {
				return _rows[221];
			}}
			public LEVELS typesofhats { get {
				return _rows[222];
			}}
			public LEVELS gladiators { get {
				return _rows[223];
			}}
			public LEVELS thanksgiving { get {
				return _rows[224];
			}}
			public LEVELS studytime { get {
				return _rows[225];
			}}
			public LEVELS lordoftherings { get {
				return _rows[226];
			}}
			public LEVELS worldoffinance { get {
				return _rows[227];
			}}
			public LEVELS sewing { get {
				return _rows[228];
			}}
			public LEVELS gameofthrones { get {
				return _rows[229];
			}}
			public LEVELS volleyball { get {
				return _rows[230];
			}}
			public LEVELS goingonasafari { get {
				return _rows[231];
			}}
			public LEVELS thecolourwhite { get {
				return _rows[232];
			}}
			public LEVELS themafia { get {
				return _rows[233];
			}}
			public LEVELS murdermystery { get {
				return _rows[234];
			}}
			public LEVELS homonyms { get {
				return _rows[235];
			}}
			public LEVELS onewordtitlemovies2 { get {
				return _rows[236];
			}}
			public LEVELS romangodsmythology { get {
				return _rows[237];
			}}
			public LEVELS ballet { get {
				return _rows[238];
			}}
			public LEVELS atthecircus { get {
				return _rows[239];
			}}
			public LEVELS thelionking { get {
				return _rows[240];
			}}
			public LEVELS babysnursery { get {
				return _rows[241];
			}}
			public LEVELS techcompanies { get {
				return _rows[242];
			}}
			public LEVELS famousbeards { get {
				return _rows[243];
			}}
			public LEVELS goingtocollege { get {
				return _rows[244];
			}}
			public LEVELS boxing { get {
				return _rows[245];
			}}
			public LEVELS theincredibles { get {
				return _rows[246];
			}}
			public LEVELS dangerousanimals { get {
				return _rows[247];
			}}
			public LEVELS kindsoftrees { get {
				return _rows[248];
			}}
			public LEVELS boatsships { get {
				return _rows[249];
			}}
			public LEVELS homeappliances { get {
				return _rows[250];
			}}
			public LEVELS backtothefuture { get {
				return _rows[251];
			}}
			public LEVELS fireandrescue { get {
				return _rows[252];
			}}
			public LEVELS poetryterms { get {
				return _rows[253];
			}}
			public LEVELS insectgroups { get {
				return _rows[254];
			}}
			public LEVELS pfoods { get {
				return _rows[255];
			}}
			public LEVELS weightsandmeasures { get {
				return _rows[256];
			}}
			public LEVELS ancientrome { get {
				return _rows[257];
			}}
			public LEVELS feelings { get {
				return _rows[258];
			}}
			public LEVELS gases { get {
				return _rows[259];
			}}
			public LEVELS justicesystem { get {
				return _rows[260];
			}}
			public LEVELS inthecasino { get {
				return _rows[261];
			}}
			public LEVELS geometryterms { get {
				return _rows[262];
			}}
			public LEVELS mfoods { get {
				return _rows[263];
			}}
			public LEVELS birdsofprey { get {
				return _rows[264];
			}}
			public LEVELS adverbsoftime { get {
				return _rows[265];
			}}
			public LEVELS animalsounds { get {
				return _rows[266];
			}}
			public LEVELS fashionindustry { get {
				return _rows[267];
			}}
			public LEVELS bankrobbery { get {
				return _rows[268];
			}}
			public LEVELS comedyworld { get {
				return _rows[269];
			}}
			public LEVELS greekgodsmythology { get {
				return _rows[270];
			}}
			public LEVELS quidditch { get {
				return _rows[271];
			}}
			public LEVELS electionday { get {
				return _rows[272];
			}}
			public LEVELS japan { get {
				return _rows[273];
			}}
			public LEVELS findingnemo { get {
				return _rows[274];
			}}
			public LEVELS allaboutcats { get {
				return _rows[275];
			}}
			public LEVELS canada { get {
				return _rows[276];
			}}
			public LEVELS trackandfield { get {
				return _rows[277];
			}}
			public LEVELS wordsmeaningangry { get {
				return _rows[278];
			}}
			public LEVELS famouscomposers { get {
				return _rows[279];
			}}
			public LEVELS birdgroups { get {
				return _rows[280];
			}}
			/// <summary>
			/// The leading underscore is needed because a C# identifier cannot begin with a digit;
			/// the property still just reads position 281 like any other.
			/// </summary>
			public LEVELS _10pinbowling { get {
				return _rows[281];
			}}
			public LEVELS surfing { get {
				return _rows[282];
			}}
			public LEVELS onapicnic { get {
				return _rows[283];
			}}
			public LEVELS skiing { get {
				return _rows[284];
			}}
			public LEVELS worldwar2 { get {
				return _rows[285];
			}}
			public LEVELS thehumanhead { get {
				return _rows[286];
			}}
			public LEVELS adverbsofquantity { get {
				return _rows[287];
			}}
			public LEVELS connectives { get {
				return _rows[288];
			}}
			public LEVELS measuringtime { get {
				return _rows[289];
			}}
			public LEVELS thelittlemermaid { get {
				return _rows[290];
			}}
			public LEVELS newyork { get {
				return _rows[291];
			}}
			public LEVELS lasvegas { get {
				return _rows[292];
			}}
			public LEVELS beingsick { get {
				return _rows[293];
			}}
			public LEVELS flowers { get {
				return _rows[294];
			}}
			public LEVELS funeral { get {
				return _rows[295];
			}}
			public LEVELS cosmeticbrands { get {
				return _rows[296];
			}}
			public LEVELS textiles { get {
				return _rows[297];
			}}
			public LEVELS knitting { get {
				return _rows[298];
			}}
			public LEVELS smell { get {
				return _rows[299];
			}}
			public LEVELS thehungergames { get {
				return _rows[300];
			}}
			public LEVELS allaboutenergy { get {
				return _rows[301];
			}}
			public LEVELS newyearsday { get {
				return _rows[302];
			}}
			public LEVELS journalismwords { get {
				return _rows[303];
			}}
			public LEVELS famouspainters { get {
				return _rows[304];
			}}
			public LEVELS asiancountries { get {
				return _rows[305];
			}}
			public LEVELS theperiodictable { get {
				return _rows[306];
			}}
			public LEVELS shoppingday { get {
				return _rows[307];
			}}
			public LEVELS classicbooks { get {
				return _rows[308];
			}}
			public LEVELS socialmedia { get {
				return _rows[309];
			}}
			public LEVELS thehobbit { get {
				return _rows[310];
			}}
			public LEVELS arniemovies { get {
				return _rows[311];
			}}
			public LEVELS minerals { get {
				return _rows[312];
			}}
			public LEVELS fortune500companies { get {
				return _rows[313];
			}}
			public LEVELS constellations { get {
				return _rows[314];
			}}
			public LEVELS theoscarsacademyawards { get {
				return _rows[315];
			}}
			public LEVELS horrorfilms { get {
				return _rows[316];
			}}
			public LEVELS goodlucksymbols { get {
				return _rows[317];
			}}
			public LEVELS oscarwinningactorslastname { get {
				return _rows[318];
			}}
			public LEVELS oscarwinningactresseslastname { get {
				return _rows[319];
			}}
			public LEVELS playground { get {
				return _rows[320];
			}}
			/// <summary>
			/// Highest fixed position, 321: every named property works only when the loaded array
			/// holds at least 322 rows. With fewer rows, only the properties whose position is
			/// below Length succeed.
			/// </summary>
			public LEVELS blogging { get {
				return _rows[321];
			}}



		/// <summary>
		/// Reload only starts the load and returns before any data arrives. onCallLoaded goes into
		/// CoroutineLoad instead of being invoked here. Code that reads levels straight after
		/// Reload still sees whatever _rows held before.
		/// </summary>
		public void Reload(System.Action onCallLoaded)
		{
			// Logged before any loading starts, so the message appears on every call whatever the
			// outcome of the load.
			UnityEngine.Debug.Log("Load Sheet \"LEVELS\"");
			// A fresh GameObject named UnityReload is made on every call and is not destroyed in
			// this method. The same holder goes to DB_load.Load and, through CoroutineLoad, to
			// SheetFeed.Load. Two quick calls create two holders and two loads, and if both
			// callbacks run, the array from the later one is what stays in _rows.
			var holder = new UnityEngine.GameObject("UnityReload");
			// The address base comes from the SHEET_PROXY_URL environment variable. Only when that
			// variable is unset, so GetEnvironmentVariable returns null, does ?? fall back to the
			// built-in default; the fixed proxy path and encoded query are appended either way. C#
			// evaluates arguments before the call, so CoroutineLoad, and with it SheetFeed.Load,
			// runs before DB_load.Load is entered.
			DB_load.Load(holder, 0, "LEVELS", CoroutineLoad(holder,(System.Environment.GetEnvironmentVariable("SHEET_PROXY_URL") ?? "http://www.sheetproxy.example")+"/proxy.php?url=https%3a%2f%2fspreadsheets.google.com%2ffeeds%2fcells%2fSPREADSHEET_ID%2fod6%2fpublic%2fbasic%3falt%3djson-in-script",onCallLoaded));
		}

		/// <summary>
		/// Not an iterator, since it contains no yield, so calling it runs SheetFeed.Load at once
		/// and returns that call's enumerator unchanged. The lambda captures this sheet, so the
		/// rows SheetFeed.Load passes to it land in this instance's _rows. onCallLoaded is
		/// forwarded as is, and this method never invokes it.
		/// </summary>
		System.Collections.IEnumerator CoroutineLoad(UnityEngine.GameObject holder, string url, System.Action onCallLoaded)
		{
			return SheetFeed.Load<LEVELS>(holder, url, rows => _rows = rows, onCallLoaded);
		}
	}
}

// Stand-in for the game's server (not the real one): socket.io rooms, the relays the game's events
// need, server-driven bots, and the HTTP checks the game calls (store version, server state, house
// ad, ping). Settings come from the environment; see README.
'use strict';
const http = require('http');
const readline = require('readline');
const { Server } = require('socket.io');

const env = (name, fallback) => process.env[name] || fallback;
const PORT = Number(env('PORT', 3000));
const STORE_VERSION = env('STORE_VERSION', '1.1.9');
const GAME_VERSION = env('GAME_VERSION', '1.1.9');
const SERVER_STATE = Number(env('SERVER_STATE', 1));
const SERVER_DESCRIPTION = env('SERVER_DESCRIPTION', 'Server maintenance.\\nPlease try again later.');
const STATE_UNREACHABLE = env('STATE_UNREACHABLE', '0') === '1';
const ROOM_SIZE = Number(env('ROOM_SIZE', 4));
const ROOM_LIMIT = Number(env('ROOM_LIMIT', 100));
const BOT_COUNT = Number(env('BOT_COUNT', 8));
const BOT_BOUND = Number(env('BOT_BOUND', 10.3));
const BOT_START_DELAY = Number(env('BOT_START_DELAY', 6));
const IDLE_SECONDS = Number(env('IDLE_SECONDS', 90));
const WALK_SPEED = 2;
const RUN_SPEED = 6;

// A blank 1x1 PNG for the house ad.
const BLANK_PNG = Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==', 'base64');

const server = http.createServer((req, res) => {
  req.resume();
  const path = req.url.split('?')[0];
  const json = (body) => { res.writeHead(200, { 'Content-Type': 'application/json' }); res.end(JSON.stringify(body)); };
  if (req.method === 'GET' && path === '/version') return json({ version: STORE_VERSION });
  if (req.method === 'POST' && path === '/v1/server') {
    if (STATE_UNREACHABLE) return req.socket.destroy();
    return json({ ServerList: [{ id: '0', state: SERVER_STATE, description: SERVER_DESCRIPTION }] });
  }
  if (req.method === 'POST' && path === '/v1/house') {
    return json({ HADList: [{ image: `//${req.headers.host}/housead/ad.png`, name: 'Brawler Friends', package: 'com.example.brawlerfriends' }] });
  }
  if (req.method === 'GET' && path === '/housead/ad.png') { res.writeHead(200, { 'Content-Type': 'image/png' }); return res.end(BLANK_PNG); }
  if (req.method === 'GET' && path === '/') { res.writeHead(200); return res.end('ok'); }
  if (path.startsWith('/socket.io')) return;
  res.writeHead(404);
  res.end();
});

const io = new Server(server);
const rooms = new Map(); // key -> { key, secret, members: [socket ids], host, playing, bots }
let nextRoom = 1;

const roomOf = (socket) => rooms.get(socket.data.room);
const others = (socket, event, data) => { const r = roomOf(socket); if (r) socket.to(r.key).emit(event, data); };
const everyone = (socket, event, data) => { const r = roomOf(socket); if (r) io.to(r.key).emit(event, data); };

function openRoom(socket, secret) {
  if (rooms.size >= ROOM_LIMIT) { socket.emit('ErrortoJoin', {}); return null; }
  const room = { key: `room${nextRoom++}`, secret, members: [socket.id], host: socket.id, playing: false, bots: [] };
  rooms.set(room.key, room);
  socket.join(room.key);
  socket.data.room = room.key;
  return room;
}

function joinRoom(socket, room) {
  room.members.push(socket.id);
  socket.join(room.key);
  socket.data.room = room.key;
}

// The next member after the given one, wrapping, as the client rotates its host.
function nextAfter(room, id) {
  const i = room.members.indexOf(id);
  return room.members[(i + 1) % room.members.length];
}

function leaveRoom(socket) {
  const room = roomOf(socket);
  if (!room) return;
  socket.leave(room.key);
  socket.data.room = undefined;
  if (room.host === socket.id && room.members.length > 1) room.host = nextAfter(room, socket.id);
  room.members = room.members.filter((id) => id !== socket.id);
  io.to(room.key).emit('LeaveUsers', { id: socket.id });
  if (room.members.length === 0) { stopBots(room); rooms.delete(room.key); }
}

function stopBots(room) {
  room.bots.forEach((bot) => clearTimeout(bot.timer));
  room.bots = [];
}

// Bots: start positions, then moves the clients play with AIManager and the positions they end on.
function startBots(room) {
  stopBots(room);
  const rand = (min, max) => min + Math.random() * (max - min);
  for (let i = 0; i < BOT_COUNT; i++) {
    const bot = { name: `bot_${i}`, x: rand(-BOT_BOUND, BOT_BOUND), y: rand(-BOT_BOUND, BOT_BOUND), dead: false, timer: null };
    const move = () => {
      if (bot.dead || !rooms.has(room.key)) return;
      const pattern = Math.floor(Math.random() * 3);
      const angle = Math.floor(Math.random() * 24) * 15;
      const delay = Math.round(rand(1, 3) * 10) / 10;
      io.to(room.key).emit('BotInfo', { Name: bot.name, angle, delay, pattern });
      bot.timer = setTimeout(() => {
        if (bot.dead) return;
        const speed = pattern === 1 ? WALK_SPEED : pattern === 2 ? RUN_SPEED : 0;
        const rad = angle * Math.PI / 180;
        bot.x = Math.max(-BOT_BOUND, Math.min(BOT_BOUND, bot.x + Math.sin(rad) * speed * delay));
        bot.y = Math.max(-BOT_BOUND, Math.min(BOT_BOUND, bot.y + Math.cos(rad) * speed * delay));
        io.to(room.key).emit('BotMoveComplete', { Name: bot.name, x: bot.x, y: bot.y });
        bot.timer = setTimeout(move, rand(200, 1000));
      }, delay * 1000);
    };
    bot.timer = setTimeout(() => {
      io.to(room.key).emit('BotMoveComplete', { Name: bot.name, x: bot.x, y: bot.y });
      bot.timer = setTimeout(move, 500);
    }, BOT_START_DELAY * 1000);
    room.bots.push(bot);
  }
}

io.on('connection', (socket) => {
  socket.data.lastActive = Date.now();
  socket.onAny((event) => { if (event !== 'IntervalCheck') { socket.data.lastActive = Date.now(); socket.data.warned = false; } });

  socket.on('VersionCheck', () => socket.emit('VersionCheck', { version: GAME_VERSION }));
  socket.on('IntervalCheck', () => {});

  socket.on('QuickRoom', (data) => {
    leaveRoom(socket);
    socket.data.name = data.players;
    socket.data.icon = data.icon;
    const room = [...rooms.values()].find((r) => !r.secret && !r.playing && r.members.length < ROOM_SIZE);
    if (room) {
      joinRoom(socket, room);
      io.to(room.host).emit('JoinRoom', { id: socket.id, name: data.players, icon: data.icon });
      socket.emit('JoinRoom', { id: socket.id });
    } else if (openRoom(socket, null)) {
      socket.emit('QuickRoom', { id: socket.id });
    }
  });

  socket.on('MakeRoom', (data) => {
    leaveRoom(socket);
    socket.data.name = data.players;
    socket.data.icon = data.icon;
    if (openRoom(socket, data.secret)) socket.emit('MakeRoom', { id: socket.id });
  });

  socket.on('MakeToJoinRoom', (data) => {
    const room = [...rooms.values()].find((r) => r.secret && r.secret === data.secret);
    if (!room || room.playing || room.members.length >= ROOM_SIZE) return socket.emit('FailtoJoin', {});
    leaveRoom(socket);
    socket.data.name = data.players;
    socket.data.icon = data.icon;
    joinRoom(socket, room);
    io.to(room.host).emit('MakeToJoinRoom', { id: socket.id, name: data.players, icon: data.icon });
    socket.emit('MakeToJoinRoom', { id: socket.id });
  });

  socket.on('RemakeRoom', (data) => {
    const room = roomOf(socket);
    if (room) { room.host = socket.id; if (data && data.secret) room.secret = data.secret; }
  });

  socket.on('RequestRefresh', () => { const r = roomOf(socket); if (r) io.to(r.host).emit('ResponseRefresh', {}); });
  socket.on('ResponseRefresh', (data) => others(socket, 'RequestRefresh', data));
  socket.on('NoHost', () => {
    const r = roomOf(socket);
    if (r && r.members.includes(r.host) && r.host !== socket.id) io.to(r.host).emit('ResponseRefresh', {});
    else socket.emit('NoHost', {});
  });

  socket.on('new message', (data) => everyone(socket, 'ReceiveMsg', data));
  socket.on('StageChoice', (data) => others(socket, 'StageChoice', data));

  socket.on('ReadyForGame', (data) => {
    const room = roomOf(socket);
    if (!room) return;
    room.playing = true;
    io.to(room.key).emit('ReadyForGame', data);
    startBots(room);
  });
  socket.on('BotHit', (data) => {
    const room = roomOf(socket);
    if (!room) return;
    const bot = room.bots.find((b) => b.name === data.hurtID);
    if (bot) { bot.dead = true; clearTimeout(bot.timer); }
    io.to(room.key).emit('BotHit', data);
  });

  socket.on('sMsg', (data) => others(socket, 'rMsg', data));
  for (const event of ['RefitPos', 'RefitPosChangeAngle', 'Attack', 'Defend', 'Hide', 'Awaken', 'Awakening',
    'StayZonePercent', 'AgainGame', 'DieToGame', 'GuardToAttack']) {
    socket.on(event, (data) => others(socket, event, data));
  }
  socket.on('HostChange', (data) => {
    const room = roomOf(socket);
    if (room && data && room.members.includes(data.id)) room.host = nextAfter(room, data.id);
    others(socket, 'HostChange', data);
  });
  socket.on('EnemyHit', (data) => everyone(socket, 'EnemyHit', data));
  socket.on('ChoiceTagger', (data) => everyone(socket, 'ChoiceTagger', data));

  socket.on('disconnect', () => leaveRoom(socket));
});

// A client in a room that sends nothing but keep-alives for the idle time gets DisconnectUser.
setInterval(() => {
  for (const socket of io.sockets.sockets.values()) {
    if (socket.data.room && !socket.data.warned && Date.now() - socket.data.lastActive >= IDLE_SECONDS * 1000) {
      socket.data.warned = true;
      socket.emit('DisconnectUser', {});
    }
  }
}, 1000).unref();

// Each line typed on standard input goes to every client as a notification.
readline.createInterface({ input: process.stdin }).on('line', (line) => {
  if (line.trim()) io.emit('Notification', { msg: line });
});

server.listen(PORT, '127.0.0.1', () => console.log(`server stand-in listening on 127.0.0.1:${PORT}`));
